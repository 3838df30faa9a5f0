/*
 * Describes the budget module update for application version 1.09.10 and database version 20. The
 * constructor fills UpdateScripts with an ordered list of script objects, and CanRunUpdateScripts
 * creates user-defined fields before allowing those scripts to run.
 */
namespace BudgetModule.MEF.UpdateScripts.Version_1._09._10
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Lordenix.Helpers;
    using Lordenix.Helpers.Update.Interfaces;

    [ExcludeFromCodeCoverage]
    public class UpdateVersionV10910 : BudgetModuleUpdateVersion
    {
        public UpdateVersionV10910()
        {
            this.InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            // The list replaces any earlier UpdateScripts value, and DropStoredProcedures comes
            // before every Create…StoredProcedure entry.
            this.UpdateScripts = new List<IUpdateScripts>
            {
                new Scripts.UpdateScoaVersionsTable(),
                new Scripts.DropStoredProcedures(),
                new Scripts.CreateAddBudgetStoredProcedure(),
                new Scripts.CreateYearEndBudgetTypeStoredProcedure(),
                new Scripts.CreateValidateDatabase61StoredProcedure(),
                new Scripts.CreateUpdateAccountTypeStoredProcedure(),
                new Scripts.CreateValidateDatabase62StoredProcedure(),
                new Scripts.CreateSyncMscoaDataStoredProcedure(),
                new Scripts.CreateSetScoaActiveTableStoredProcedure(),
                new Scripts.CreateSwitchScoaStoredProcedure(),
                new Scripts.ScriptDropAddConstraints(),
                new Scripts.ScriptCopyAllVersionsToNewScoaVersion()
            };
        }
        
        public override string ApplicationVersion
        {
            get { return "1.09.10"; }
        }

        public override int DatabaseVersion
        {
            get { return 20; }
        }

        public override bool CanRunUpdateScripts()
        {
            // The user-defined fields are created as a side effect of this check, so the method
            // returns true unless CreateUDFs throws.
            new UserDefinedFields(ModelCoreProviderHelper.CoreFetcher()).CreateUDFs();
            return true;
        }
    }
}
