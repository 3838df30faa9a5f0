/*
 * Copies each row's Status value into WorkflowStatus in the virement batch and budget year tables.
 * Each copy runs only when that table still has a Status column.
 */
using System.Collections.Generic;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._01._00.Scripts {
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class MoveStatusToWorkflowStatusProperty : IUpdateScripts {
        public int UpdateScriptRunOrder {
            get {
                return 8;
            }
        }

        public string UpdateScriptName {
            get {
                return "Moves the status column for workflow to the WorkflowStatus column";
            }
        }

        /// <summary>
        /// The guards check the table name without a schema and never check WorkflowStatus, so that
        /// column must already exist. Every row is overwritten, including any WorkflowStatus
        /// already set.
        /// </summary>
        public string UpdateScriptQuery {
            get {
                return @"
IF ( 
	EXISTS(
		SELECT*
		FROM   INFORMATION_SCHEMA.COLUMNS
		WHERE  TABLE_NAME = '_as_DORDERA_VirementBatch'
		AND COLUMN_NAME = 'Status'
	)
)
BEGIN
	UPDATE dbo._as_DORDERA_VirementBatch
	SET WorkflowStatus = [Status]
END

IF ( 
	EXISTS(
		SELECT*
		FROM   INFORMATION_SCHEMA.COLUMNS
		WHERE  TABLE_NAME = '_as_DORDERA_BudgetYear'
		AND COLUMN_NAME = 'Status'
	)
)
BEGIN
	UPDATE dbo._as_DORDERA_BudgetYear
	SET WorkflowStatus = [Status]
END";
            }
        }

        public Dictionary<string, object> Parameters {
            get {
                return new Dictionary<string, object>();
            }
        }
    }
}
