/*
 * Makes sure no row of _as_DORDERA_Budgetyear is left with a WorkflowStatus of NULL or 0; it is a
 * batch script and runs fourth in version 2.2.1.3.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._2._1._3.Scripts
{
    [ExcludeFromCodeCoverage]
    public class ValidateWorkflowStatus : IUpdateScripts, IBatchScript
    {
		public bool IsBatchScript => true;

		public int UpdateScriptRunOrder => 4;

        public string UpdateScriptName => "Verify the workflow status is not set to 0 in the budgetyear table.";
        /// <summary>
        /// The first statement turns NULL into 1 and the second turns 0 into 1, leaving other
        /// values alone: NULL→1, 0→1, 3→3. Neither has a WHERE clause, so every row is rewritten.
        /// </summary>
        public string UpdateScriptQuery =>
        @"
			Update _as_DORDERA_Budgetyear set WorkflowStatus = COALESCE(WorkflowStatus,1)
			Update _as_DORDERA_Budgetyear set WorkflowStatus = Case when WorkflowStatus = 0 THen  1 Else WorkflowStatus END
		";
        public Dictionary<string, object> Parameters => new Dictionary<string, object>();
    }
}
