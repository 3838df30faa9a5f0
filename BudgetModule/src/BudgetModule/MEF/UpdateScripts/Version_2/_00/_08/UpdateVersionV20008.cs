/*
 * Defines the 2.00.08 budget module update, which pairs that application version with database
 * version 22. The constructor fills the inherited UpdateScripts list with two scripts: one that
 * drops stored procedures, then one that creates the year-end budget type procedure.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BudgetModule.MEF.UpdateScripts.Version_2._00._08.Scripts;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._08
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersionV20008 : BudgetModuleUpdateVersion
    {

        public UpdateVersionV20008()
        {
            // The list is built during construction, so UpdateScripts is already populated before
            // any caller reads it.
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            UpdateScripts = new List<Lordenix.Helpers.Update.Interfaces.IUpdateScripts>()
                                {new DropStoredProcedures(),
                                new CreateYearEndBudgetTypeStoredProcedure()
                                };
        }

        public override string ApplicationVersion
        {
            get { return "2.00.08"; }
        }

        public override int DatabaseVersion
        {
            get { return 22; }
        }

        public override bool CanRunUpdateScripts()
        {
            return true;
        }


    }
}
