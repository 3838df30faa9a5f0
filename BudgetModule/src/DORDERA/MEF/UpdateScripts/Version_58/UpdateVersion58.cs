using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts;
using System.Collections.Generic;

namespace DORDERA.MEF.UpdateScripts.Version_58
{
    /// <summary>
    /// Database version 58 only seeds the KPI-due e-mail template.
    /// </summary>
    public class UpdateVersion58 : BudgetModuleUpdateVersion
    {
        /// <summary>
        /// The script list must be filled at construction so the update runner finds it before
        /// running anything.
        /// </summary>
        public UpdateVersion58()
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

        public override string ApplicationVersion => "2.3.2.7";

        public override int DatabaseVersion => 58;
        
        /// <summary>
        /// No precondition: the scripts always run when this version is applied.
        /// </summary>
        public override bool CanRunUpdateScripts()
        {
            return true;
        }
    }
}
