using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Data.Databases;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts.Version_2._1._3._6.Scripts;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._3._6
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersion2136 : BudgetModuleUpdateVersion
    {
        public UpdateVersion2136()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            // Only one script is listed, so its run order of 1 is the only one.
            UpdateScripts = new List<IUpdateScripts>
            {
              new AddViewToScoaDatabase()
            };
        }

        public override string ApplicationVersion
        {
            get { return "2.1.3.6"; }
        }

        public override int DatabaseVersion
        {
            get { return 45; }
        }

        public override bool CanRunUpdateScripts()
        {
            return true;
        }
    }
}
