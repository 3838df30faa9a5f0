using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Version_2_1_1_9_Scripts =  BudgetModule.MEF.UpdateScripts.Version_2._1._1._9.Scripts;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._1._9
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersion2119 : BudgetModuleUpdateVersion
    {
        public UpdateVersion2119()
        {
            InitUpdateScripts();
        }
        private void InitUpdateScripts()
        {
            // The column-adding script is listed before the data script, matching their run orders
            // 1 and 2, because the second reads imSCOAVerID.
            UpdateScripts = new List<IUpdateScripts>
            {
                new Version_2_1_1_9_Scripts.UpdateEtblGlmScoaAccountTable(),
                new Version_2_1_1_9_Scripts.UpdateEtblGlmScoaAccountsVersion3()
            };
        }

        public override string ApplicationVersion => "2.1.1.9";

        public override int DatabaseVersion => 35;

        public override bool CanRunUpdateScripts() => true;
    }
}
