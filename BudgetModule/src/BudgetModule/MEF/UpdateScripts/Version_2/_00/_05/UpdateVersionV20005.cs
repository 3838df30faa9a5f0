/*
 * Declares the update for application version 2.00.05 and database version 21, which runs the
 * Superadmin password script and the account-name script after a user-defined-field setup step.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts.Version_2._00._05.Scripts;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._05
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersionV20005 : BudgetModuleUpdateVersion
    {
        public UpdateVersionV20005()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            // List order here matches the scripts' run-order values 1 and 2.
            UpdateScripts = new List<IUpdateScripts> { new ScriptChangeSuperadminPassword(), new ScriptUpdateUdfWithAccountNameVersionSpecific() };
        }
        public override string ApplicationVersion => "2.00.05";

        public override int DatabaseVersion => 21;

        public override bool CanRunUpdateScripts()
        {
            // Calls CreateUDFs with the core object from CoreFetcher on every check, then always
            // allows the scripts; an exception from that call propagates rather than producing
            // false.
            new UserDefinedFields(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher.Invoke()).CreateUDFs();
            return true;
        }
    }
}
