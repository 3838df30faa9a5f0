using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._01._03.Scripts
{
    /// <summary>
    /// This class drops the table and stored procedures that will be recreated by the update
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DropStoredProcedure : IUpdateScripts
    {
        /// <summary>
        /// Defines the order that the update scripts will run by
        /// </summary>
        public int UpdateScriptRunOrder
        {
            // Run order 1 puts this step first, so the procedures below are gone before any later
            // step of the same version tries to create them again.
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Defines the script name to associate with the UpdateScriptQuery
        /// </summary>
        public string UpdateScriptName
        {
            get
            {
                // Only a label for the step; the query text below is what is executed.
                return "Drop the stored procedures we are going to update";
            }
        }

        /// <summary>
        /// Defines the Evoflow query to asociate with the UpdateScriptName
        /// </summary>
        public string UpdateScriptQuery
        {
            get
            {
                // Each drop is guarded by an existence check, so the script can run on a database
                // where some or all of these objects are already missing, or be run a second time.
                return @"
If Exists(Select [Name] from sysobjects where xType = 'U' and [Name] = '_as_DORDERA_FullAccountType')
BEGIN
	DROP TABLE _as_DORDERA_FullAccountType
END

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_DORDERA_UpdateAccountTypes') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_DORDERA_UpdateAccountTypes

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_SwitchSageVersionSCOA') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_SwitchSageVersionSCOA

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_SwitchDORDERAVersionSCOA') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_SwitchDORDERAVersionSCOA

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_SwitchSCOAType') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_SwitchSCOAType
";
            }
        }

        /// <summary>
        /// Gets a collection of parameters for the UpdateScriptQuery/UpdateScriptName
        /// </summary>
        public Dictionary<string, object> Parameters => new Dictionary<string, object>();
    }
}
