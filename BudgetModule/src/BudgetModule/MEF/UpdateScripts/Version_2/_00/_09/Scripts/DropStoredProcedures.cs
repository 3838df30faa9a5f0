/*
 * Supplies an update script with run order 1. Its T-SQL removes six stored procedures, each only
 * if it exists; its name text says these are the procedures about to be updated. It takes no
 * parameters.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;


namespace BudgetModule.MEF.UpdateScripts.Version_2._00._09.Scripts
{
    [ExcludeFromCodeCoverage]
    public class DropStoredProcedures : IUpdateScripts
    {
        #region Implementation of IUpdateScripts

        public int UpdateScriptRunOrder
        {
            get
            {
                return 1;
            }
        }

        public string UpdateScriptName
        {
            get 
            {
                return "Drop the stored procedures we are going to update";
            }
        }

        public string UpdateScriptQuery
        {
            get
            {
                // Each block checks sys.objects for the name with type P (a T-SQL procedure) or PC
                // (a CLR procedure) before dropping it. OBJECT_ID returns NULL for a missing name,
                // so that block matches nothing and is skipped instead of failing. This lets the
                // whole batch run again on a database where some or all of the procedures are
                // already gone.
                string query = @"
IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_YearEndBudgetType') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_YearEndBudgetType

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_SyncMSCOAData') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_SyncMSCOAData

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_SetSCOAActiveTable') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_SetSCOAActiveTable

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_SwitchSCOAType') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_SwitchSCOAType

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_DORDERA_ValidateDatabase6_1') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_DORDERA_ValidateDatabase6_1

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_DORDERA_ValidateDatabase6_2') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_DORDERA_ValidateDatabase6_2";

                return query;
            }
        }

        public Dictionary<string, object> Parameters
        {
            // A new empty dictionary is returned on every read, because the query uses no
            // parameters.
            get { return new Dictionary<string, object>(); }
        }

        #endregion
    }
}
