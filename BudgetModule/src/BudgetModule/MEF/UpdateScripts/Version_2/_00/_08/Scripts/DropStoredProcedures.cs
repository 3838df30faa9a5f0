/*
 * Drops the _as_sp_YearEndBudgetType procedure if it exists, as the run-order-2 script of version
 * 2.00.08.
 */
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._08.Scripts
{
    [ExcludeFromCodeCoverage]
    public class DropStoredProcedures : IUpdateScripts
    {
        public int UpdateScriptRunOrder => 2;

        public string UpdateScriptName => "Drop the stored procedures we are going to update";

        /// <summary>
        /// The sys.objects check, limited to type P or PC (SQL and CLR procedures), keeps DROP
        /// PROCEDURE from failing where the procedure is absent, so the script can run again.
        /// </summary>
        public string UpdateScriptQuery =>
            @"
IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_YearEndBudgetType') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_YearEndBudgetType";

        public Dictionary<string, object> Parameters => new Dictionary<string, object>();
    }
}
