/*
 * Sets ApiType to 2 on every _as_DORDERA_ApiServer row where it is NULL, so rows that already have
 * a type are left alone and a second run changes nothing.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;
using static TorviVan.WebApiCore;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._0._0.Scripts
{
    [ExcludeFromCodeCoverage]
    public class UpdateApiServerApiType : IUpdateScripts
    {
        public int UpdateScriptRunOrder
        {
            get { return 7; }
        }

        public string UpdateScriptName
        {
            get { return "Set the api type to webapi, i.e. 2, in the apiserver table"; }
        }

        public string UpdateScriptQuery
        {
            get
            {
                // The table is qualified with LordenixCore.Database's name, read each time this
                // property is read, so the statement always targets that database.
                return
                    "UPDATE [" + LordenixCore.Database.DatabaseName + "].dbo.[_as_DORDERA_ApiServer]" +
                    @"
SET ApiType = 2
WHERE ApiType IS NULL";
            }
        }

        public Dictionary<string, object> Parameters
        {
            get { return new Dictionary<string, object>();}
        }
    }
}
