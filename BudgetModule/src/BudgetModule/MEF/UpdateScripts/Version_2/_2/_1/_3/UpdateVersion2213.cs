using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts.Version_2._2._1._3.Scripts;

namespace BudgetModule.MEF.UpdateScripts.Version_2._2._1._3
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersion2213 : BudgetModuleUpdateVersion
    {
        public UpdateVersion2213()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            // ValidateWorkflowStatus is listed last and declares run order 4.
            UpdateScripts = new List<IUpdateScripts>
            {
                new UpdateValidateDatabase(),
                new UpdateSwitchSageScoaVersion(),
                new UpdateSwitchScoaVersion(),
                new ValidateWorkflowStatus()
            };
        }
        public override string ApplicationVersion => "2.2.1.3";

        public override int DatabaseVersion => 49;

        public override bool CanRunUpdateScripts()
        {
            // Returns true unconditionally, unlike version 2.00.05, which creates user-defined
            // fields before allowing its scripts.
            return true;
        }
    }
}
