using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts;
using System.Collections.Generic;

namespace DORDERA.MEF.UpdateScripts.Version_57
{
    /// <summary>
    /// Database version 57 seeds the KPI approval, rejection and footer e-mail templates.
    /// </summary>
    public class UpdateVersion57 : BudgetModuleUpdateVersion
    {
        /// <summary>
        /// Fills UpdateScripts at construction so the runner finds the list before applying the
        /// version.
        /// </summary>
        public UpdateVersion57()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            UpdateScripts = new List<IUpdateScripts>
            {
                new Scripts.AddEmailTemplates()
            };
        }

        /// <summary>
        /// Same application version as 58; the order is decided by DatabaseVersion.
        /// </summary>
        public override string ApplicationVersion => "2.3.2.7";

        public override int DatabaseVersion => 57;
        
        /// <summary>
        /// No precondition is checked, so the scripts always run for this version.
        /// </summary>
        public override bool CanRunUpdateScripts()
        {
            return true;
        }
    }
}
