/*
 * Defines the update step for application version 2.00.09, which maps to database version 23. The
 * constructor fills the inherited UpdateScripts list with seven script objects, and
 * CanRunUpdateScripts never blocks the step.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts.Version_2._00._09.Scripts;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._09
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersionV20009 : BudgetModuleUpdateVersion
    {
        public UpdateVersionV20009()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            // The list order matches each script's run order. DropStoredProcedures comes first and
            // CreateSetScoaActiveTableStoredProcedure third, as its UpdateScriptRunOrder of 3
            // states.
            UpdateScripts = new List<IUpdateScripts>
            {
                new DropStoredProcedures(),
                new CreateYearEndBudgetTypeStoredProcedure(),
                new CreateSetScoaActiveTableStoredProcedure(),
                new CreateSyncMscoaDataStoredProcedure(),
                new CreateSwitchScoaStoredProcedure(),
                new CreateValidateDatabase61StoredProcedure(),
                new SetDatesOnAccountsAllVersions()
            };
        }

        public override string ApplicationVersion
        {
            get { return "2.00.09"; }
        }

        public override int DatabaseVersion
        {
            get { return 23; }
        }

        /// <summary>
        /// Always returns true, so this version adds no precondition of its own.
        /// </summary>
        public override bool CanRunUpdateScripts()
        {
            return true;
        }
    }
}
