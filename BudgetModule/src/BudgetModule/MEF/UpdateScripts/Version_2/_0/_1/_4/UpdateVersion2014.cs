using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts.Version_2._0._1._4.Scripts;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._0._1._4 {
    [ExcludeFromCodeCoverage]
    public class UpdateVersion2014 : BudgetModuleUpdateVersion {

        public UpdateVersion2014() {
            InitUpdateScripts();
        }

        private void InitUpdateScripts() {
            UpdateScripts = new List<IUpdateScripts>() {
                new EnsureSdbipHasNoWorkflowStatus()
            };
        }

        public override string ApplicationVersion {
            get { return "2.0.1.4"; }
        }

        public override int DatabaseVersion {
            get { return 31; }
        }

        /// <summary>
        /// No precondition is checked, so this bundle's scripts may always run.
        /// </summary>
        public override bool CanRunUpdateScripts() {
            return true;
        }
    }
}
