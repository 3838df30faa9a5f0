/*
 * Update script with run order 1 that drops the stored procedure _as_sp_YearEndBudgetType if it
 * exists. The check against sys.objects matches type P (SQL) or PC (CLR) procedures.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._12.Scripts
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
            get { return "Drop the stored procedures we are going to update"; }
        }

        public string UpdateScriptQuery
        {
            // The IF EXISTS guard lets the script be rerun: on a database without the procedure it
            // does nothing instead of failing.
            get { return @"
IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_YearEndBudgetType') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_YearEndBudgetType
"; }
        }

	    public Dictionary<string, object> Parameters
	    {
		    // A new empty dictionary is returned on every read because the query uses no
		    // parameters.
		    get { return new Dictionary<string, object>(); }
	    }
    }
}
