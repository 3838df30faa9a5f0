/*
 * Defines one update step that deletes the _as_sp_YearEndBudgetType stored procedure when it
 * exists. It reports run order 1 and supplies no query parameters.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._2._04.Scripts
{
    [ExcludeFromCodeCoverage]
    public class DropStoredProcedures : IUpdateScripts
    {
        public int UpdateScriptRunOrder
        {
            get { return 1; }
        }

        public string UpdateScriptName
        {
            get { return "Drops the stored procedures we are going to update";}
        }

        public string UpdateScriptQuery
        {
            get
            {
                // The IF EXISTS guard looks in sys.objects for a SQL (P) or CLR (PC) procedure of
                // that name, so the DROP is skipped instead of failing when the procedure is
                // absent.
                return "IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_YearEndBudgetType') AND type IN ( N'P', N'PC' ) ) \r\nDROP PROCEDURE _as_sp_YearEndBudgetType";
            }
        }

        public Dictionary<string, object> Parameters
        {
            // A new empty dictionary is returned on each read because the query uses no
            // parameters.
            get { return new Dictionary<string, object>(); }
        }
    }
}
