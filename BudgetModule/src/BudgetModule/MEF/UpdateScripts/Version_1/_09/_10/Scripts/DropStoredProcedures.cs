/*
 * Drops eight stored procedures, _as_sp_AddBudget among them. Each is dropped only if sys.objects
 * lists it as a SQL or CLR procedure (types P and PC), so the script succeeds whether or not any
 * of them exist yet, and later scripts can create them again.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._09._10.Scripts
{
    [ExcludeFromCodeCoverage]
    public class DropStoredProcedures : IUpdateScripts
    {
        /// <summary>
        /// Run order 2 puts this after UpdateScoaVersionsTable at 1 and before
        /// CreateAddBudgetStoredProcedure at 3, whose CREATE PROCEDURE would fail if the old
        /// _as_sp_AddBudget were still present.
        /// </summary>
        public int UpdateScriptRunOrder
        {
            get { return 2; }
        }

        public string UpdateScriptName
        {
            get { return "Drop the stored procedures we are going to update"; }
        }

        /// <summary>
        /// Each OBJECT_ID lookup and DROP uses the bare procedure name, so both resolve against the
        /// executing user's default schema.
        /// </summary>
        public string UpdateScriptQuery
        {
            get { return @"IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_AddBudget') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_AddBudget

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_YearEndBudgetType') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_YearEndBudgetType

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_DORDERA_ValidateDatabase6_1') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_DORDERA_ValidateDatabase6_1

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_DORDERA_UpdateAccountTypes') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_DORDERA_UpdateAccountTypes

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_DORDERA_ValidateDatabase6_2') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_DORDERA_ValidateDatabase6_2

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_SyncMSCOAData') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_SyncMSCOAData

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_SetSCOAActiveTable') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_SetSCOAActiveTable

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_SwitchSCOAType') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_SwitchSCOAType"; }
        }

        public Dictionary<string, object> Parameters
        {
            get { return new Dictionary<string, object>(); }
        }
    }
}
