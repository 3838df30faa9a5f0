using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts.Version_2._01._03.Scripts;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._0._1._3
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersion2013 : BudgetModuleUpdateVersion
    {

        public UpdateVersion2013()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            // Each entry carries its own UpdateScriptRunOrder, name and SQL text.
            UpdateScripts = new List<IUpdateScripts>()
            {
                new DropStoredProcedure(),
        new CreateUpdateAccountTypesStoredProcedure(),
        new CreateSwitchSageScoaVersionStoredProcedure(),
        new CreateSwitchDorderaScoaVersionStoredProcedure(),
        new CreateSwitchScoaVersionStoredProcedure(), 
            };
        }

        public override string ApplicationVersion
        {
            get { return "2.0.1.3"; }
        }

        public override int DatabaseVersion
        {
            get { return 30; }
        }

        public override bool CanRunUpdateScripts()
        {
            return true;
        }
    }
}
