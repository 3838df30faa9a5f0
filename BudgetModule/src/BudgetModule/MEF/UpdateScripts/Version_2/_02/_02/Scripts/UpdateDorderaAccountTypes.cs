using System.Collections.Generic;


using System.Linq;

namespace BudgetModule.MEF.UpdateScripts.Version_2._02._02.Scripts
{
    /// <summary>
    /// Refreshes DORDERA account types from the chart-of-accounts version set in
    /// CurrentDorderaSCOAVersionId. If that setting or its version row is missing, the table name
    /// passed to the procedure is null.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class UpdateDorderaAccountTypes : Lordenix.Helpers.Update.Interfaces.IUpdateScripts
    {

        /// <summary>
        /// Runs after the Sage refresh at order 4.
        /// </summary>
        public int UpdateScriptRunOrder
        {
            get { return 5; }
        }

        public string UpdateScriptName
        {
            get { return "Run the Sage Update Account Types sp"; }
        }

        public string UpdateScriptQuery
        {
            get
            {
                return @"DECLARE @ScoaTableName varchar(30) = ( SELECT ScoaTableName FROM [SCOA].dbo._as_SCOA_ScoaVersions WHERE InternalVersion = (
	SELECT Value from _as_DORDERA_MunicipalSettings WHERE Name = 'CurrentDorderaSCOAVersionId'
) )

EXEC _as_DORDERA_UpdateAccountTypes @SwitchToVersion = @ScoaTableName, @SwitchSystem = 'DORDERA'";
            }
        }

        public Dictionary<string, object> Parameters
        {
            get { return new Dictionary<string, object>(); }
        }
    }
}
