using System.Collections.Generic;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts.Version_2._1._3._7.Scripts;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._3._7
{
    /// <summary>
    /// Registers database version 46 for application version 2.1.3.7. This version runs only
    /// RunMasterQuery.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class UpdateVersion2137 : BudgetModuleUpdateVersion
    {
        public UpdateVersion2137()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            UpdateScripts = new List<IUpdateScripts>
            {
                new RunMasterQuery()
            };
        }

        public override string ApplicationVersion { get { return "2.1.3.7"; } }
        public override int DatabaseVersion { get { return 46; } }

        /// <summary>
        /// Always true, so this version's scripts run unconditionally.
        /// </summary>
        public override bool CanRunUpdateScripts()
        {
            return true;
        }
    }
}
