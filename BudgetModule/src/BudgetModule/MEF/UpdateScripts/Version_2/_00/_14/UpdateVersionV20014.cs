/*
 * Declares application version 2.00.14 with database version 27 and registers its two update
 * scripts. The constructor fills the script list, and the class puts no condition on running them.
 */
using System.Collections.Generic;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts.Version_2._00._14.Scripts;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._14 {
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class UpdateVersionV20014 : BudgetModuleUpdateVersion {
        public UpdateVersionV20014() {
            InitUpdateScripts();
        }

        /// <summary>
        /// The list starts with the drop script and then the one that creates the validation
        /// procedure.
        /// </summary>
        private void InitUpdateScripts() {
            this.UpdateScripts = new List<IUpdateScripts> {
				new DropStoredProcedure(),
				new CreateValidateDatabase62StoredProcedure()
			};
        }

        public override string ApplicationVersion {
            get {
                return "2.00.14";
            }
        }

        public override int DatabaseVersion {
            get {
                return 27;
            }
        }

        /// <summary>
        /// There is no check on the database or settings here, so the scripts are always eligible
        /// to run.
        /// </summary>
        public override bool CanRunUpdateScripts() {
            return true;
        }
    }
}
