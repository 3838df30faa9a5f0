using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BudgetModule.MEF.UpdateScripts.Version_2._1._1._7.Scripts;
using Version_2_1_1_7_Scripts =  BudgetModule.MEF.UpdateScripts.Version_2._1._1._7.Scripts;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._1._7
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersion2117 : BudgetModuleUpdateVersion
    {
        public UpdateVersion2117()
        {
            InitUpdateScripts();
        }
        private void InitUpdateScripts()
        {
            // The drop script is listed first, ahead of the two procedure scripts.
            UpdateScripts = new List<IUpdateScripts>
            {
                new Version_2_1_1_7_Scripts.DropStoredProcedures(),
                new Version_2_1_1_7_Scripts.UpdateAutoCertainMapper(),
                new Version_2_1_1_7_Scripts.UpdateYearEndBudgetTypeProcedure()
            };
        }

        public override string ApplicationVersion => "2.1.1.7";

        public override int DatabaseVersion => 34;

        public override bool CanRunUpdateScripts() => true;
    }
}
