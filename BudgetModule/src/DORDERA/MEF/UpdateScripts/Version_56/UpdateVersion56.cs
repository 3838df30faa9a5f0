using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts;
using DORDERA.MEF.UpdateScripts.Version_56.Scripts;
using System.Collections.Generic;

namespace DORDERA.MEF.UpdateScripts.Version_56
{
    /// <summary>
    /// Database version 56 consists only of the push budgets update.
    /// </summary>
    public class UpdateVersion56 : BudgetModuleUpdateVersion
    {
        /// <summary>
        /// The script list has to exist before the runner asks this version for it.
        /// </summary>
        public UpdateVersion56()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            UpdateScripts = new List<IUpdateScripts>
            {
                new UpdatePushBudgets()
            };
        }

        public override string ApplicationVersion => "2.3.2.6";

        public override int DatabaseVersion => 56;
        
        /// <summary>
        /// Always allowed: there is no condition that would skip these scripts.
        /// </summary>
        public override bool CanRunUpdateScripts()
        {
            return true;
        }
    }
}
