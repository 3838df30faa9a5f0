/*
 * Refreshes Sage account types. It looks up the chart-of-accounts table name for the version
 * stored under CurrentSageSCOAVersionId and passes it, with system 'Sage', to
 * _as_DORDERA_UpdateAccountTypes.
 */
using System.Collections.Generic;


using System.Linq;

namespace BudgetModule.MEF.UpdateScripts.Version_2._02._02.Scripts
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class UpdateSageAccountTypes : Lordenix.Helpers.Update.Interfaces.IUpdateScripts
    {

        /// <summary>
        /// Runs after the drop step at order 1 and before the DORDERA refresh at order 5.
        /// </summary>
        public int UpdateScriptRunOrder
        {
            get { return 4; }
        }

        public string UpdateScriptName
        {
            get { return "Run the Sage Update Account Types sp"; }
        }

        public string UpdateScriptQuery
        {
            get
            {
                // The setting's Value is matched to InternalVersion in the SCOA database, and
                // ScoaTableName lands in a varchar(30). If either row is missing, the procedure
                // receives NULL. A lookup that returns several rows fails the batch.
                return @"DECLARE @ScoaTableName varchar(30) = ( SELECT ScoaTableName FROM [SCOA].dbo._as_SCOA_ScoaVersions WHERE InternalVersion = (
	SELECT Value from _as_DORDERA_MunicipalSettings WHERE Name = 'CurrentSageSCOAVersionId'
) )

EXEC _as_DORDERA_UpdateAccountTypes @SwitchToVersion = @ScoaTableName, @SwitchSystem = 'Sage'";
            }
        }

        public Dictionary<string, object> Parameters
        {
            // No parameters are needed, so a new empty dictionary is returned.
            get { return new Dictionary<string, object>(); }
        }
    }
}
