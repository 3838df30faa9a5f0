/*
 * Supplies one update script that removes the stored procedures _as_sp_AutoCertainMapper and
 * _as_sp_YearEndBudgetType. It drops each one only if it is found in sys.objects.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._1._7.Scripts
{
    [ExcludeFromCodeCoverage]
    public class DropStoredProcedures : IUpdateScripts
    {
        public int UpdateScriptRunOrder => 1;

        public string UpdateScriptName => "Drops the obsolete stored procedures";

        /// <summary>
        /// Type codes P and PC match SQL and CLR procedures. Because each drop is guarded by an
        /// existence check, running the script again raises no error.
        /// </summary>
        public string UpdateScriptQuery => $@"
IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_AutoCertainMapper') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_AutoCertainMapper

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_YearEndBudgetType') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_YearEndBudgetType
";

        public Dictionary<string, object> Parameters => new Dictionary<string, object> { };
    }
}
