using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts.Version_53.Scripts;
using System.Collections.Generic;

namespace BudgetModule.MEF.UpdateScripts.Version_53
{
    /// <summary>
    /// Database version 53 step that updates the dashboard widgets through one batch script.
    /// </summary>
    public class UpdateVersion53 : BudgetModuleUpdateVersion
    {
        public UpdateVersion53()
        {
            // The list must be set during construction, because RunUpdateScripts returns at once
            // while UpdateScripts is null.
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            this.UpdateScripts = new List<IUpdateScripts>()
            {
                new UpdateDashboardWidgets()
            };
        }

        public override string ApplicationVersion => "2.2.1.13";

        public override int DatabaseVersion => 53;

        public override bool CanRunUpdateScripts()
        {
            return true;
        }
    }
}
