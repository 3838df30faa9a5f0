using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._2._04
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersion2124 : BudgetModuleUpdateVersion
    {
        public UpdateVersion2124()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            // The drop step comes first in this list, matching its run order of 1.
            this.UpdateScripts = new List<IUpdateScripts>
            {
                new Scripts.DropStoredProcedures(),
                new Scripts.UpdateYearEndBudgetTypeProcedure()
            };
        }

        public override string ApplicationVersion
        {
            get { return "2.1.2.4"; }
        }

        public override int DatabaseVersion
        {
            get { return 40; }
        }

        public override bool CanRunUpdateScripts()
        {
            // No precondition is checked, so these scripts are always allowed to run.
            return true;
        }
    }
}
