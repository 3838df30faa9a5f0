/*
 * Describes one budget module update step: it pairs application version 2.00.13 with database
 * version 26 and supplies a list of three update script objects, built once in the constructor.
 */
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts.Version_2._00._13.Scripts;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._13
{
    /// <summary>
    /// This version corresponds to the IS_VALIDATE_ROW = 'Y' constraint
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class UpdateVersionV20013 : BudgetModuleUpdateVersion
    {
        public UpdateVersionV20013()
        {
            // UpdateScripts is filled here, so the list is already set when the object is handed
            // out.
            InitUpdateScripts();
        }
        private void InitUpdateScripts()
        {
            UpdateScripts = new List<IUpdateScripts>
            {
                new DropStoredProcedure(),
                new CreateYearEndBudgetTypeStoredProcedure(),
                new CreateValidateDatabase62StoredProcedure()
            };
        }
        public override string ApplicationVersion => "2.00.13";

        public override int DatabaseVersion => 26;

        public override bool CanRunUpdateScripts()
        {
            // No precondition is checked, so this version always allows its scripts to run.
            return true;
        }
    }
}
