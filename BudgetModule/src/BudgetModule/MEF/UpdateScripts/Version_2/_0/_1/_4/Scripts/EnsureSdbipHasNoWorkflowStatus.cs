using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._0._1._4.Scripts {
    /// <summary>
    /// Drops WorkflowStatus from _as_DORDERA_Sdbip only when the column exists, so the script can be
    /// rerun safely. The lookup matches on table name only, not schema.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class EnsureSdbipHasNoWorkflowStatus : Lordenix.Helpers.Update.Interfaces.IUpdateScripts {

        /// <summary>
        /// Order value 2 with no other script in this bundle.
        /// </summary>
        public int UpdateScriptRunOrder {
            get { return 2; }
        }

        public string UpdateScriptName {
            get { return "Ensures that Sdbip table does not have the obsolete workflowStatus column"; }
        }

        public string UpdateScriptQuery {
            get {
                return @"IF EXISTS(
  SELECT TOP 1 1
  FROM INFORMATION_SCHEMA.COLUMNS
  WHERE 
    [TABLE_NAME] = '_as_DORDERA_Sdbip'
    AND [COLUMN_NAME] = 'WorkflowStatus')
BEGIN
  ALTER TABLE _as_DORDERA_Sdbip
  DROP COLUMN WorkflowStatus
END
";
            }
        }

        public Dictionary<string, object> Parameters {
            get { return new Dictionary<string, object>(); }
        }
    }
}
