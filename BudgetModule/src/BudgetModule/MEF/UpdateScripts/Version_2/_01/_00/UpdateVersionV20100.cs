/*
 * Supplies the base update-version type with its script set. Construction fills UpdateScripts with
 * ten script objects, and the overrides tie them to application version 2.01.00 and database
 * version 29.
 */
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.MEF.UpdateScripts.Version_2._01._00.Scripts;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._01._00
{
    /// <summary>
    /// Holds the update scripts for application version 2.01.00
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class UpdateVersionV20100 : BudgetModuleUpdateVersion
    {
        public UpdateVersionV20100()
        {
            // The list is built once per instance, so each new UpdateVersionV20100 gets fresh
            // script objects.
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            // List order keeps the drop step ahead of the creates, and the account-type procedure
            // ahead of the DORDERA switch procedure that calls it.
            UpdateScripts = new List<IUpdateScripts>
            {
                new SplitCurrentScoaVersion(),
                new DropStoredProcedure(),
                new CreateUpdateAccountTypesStoredProcedure(),
                new CreateSwitchSageScoaVersionStoredProcedure(),
                new CreateSwitchDorderaScoaVersionStoredProcedure(),
                new CreateSwitchScoaVersionStoredProcedure(),
                new CreateValidateDatabase62StoredProcedure(),
                new MoveStatusToWorkflowStatusProperty(),
                new UpdateConnectionStringsWithTimeout(),
                new SetConstraintOnUnderlyingDetailLines()
            };
        }

        /// <summary>
        /// The application version these scripts belong to
        /// </summary>
        public override string ApplicationVersion
        {
            get
            {
                return "2.01.00";
            }
        }

        /// <summary>
        /// The database version these scripts belong to
        /// </summary>
        public override int DatabaseVersion
        {
            get
            {
                return 29;
            }
        }

        /// <summary>
        /// Returns true once both constructors complete, and the created objects are discarded. The
        /// only other outcome is an exception from either constructor reaching the caller.
        /// </summary>
        public override bool CanRunUpdateScripts()
        {
            new VirementBatch();
            new BudgetYear();
            return true;
        }
    }
}
