/*
 * Declares the 1.09.01 update, tied to database version 19, and loads its three scripts into the
 * inherited UpdateScripts list when constructed; CanRunUpdateScripts returns true unconditionally,
 * so no check gates them.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BudgetModule.MEF.UpdateScripts.Version_1._09._01.Scripts;

namespace BudgetModule.MEF.UpdateScripts.Version_1._09._01
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersionV10901 : BudgetModuleUpdateVersion
    {
        public UpdateVersionV10901()
        {
            // Building the list in the constructor means UpdateScripts is filled before any caller
            // can read it.
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            UpdateScripts = new List<IUpdateScripts>
            {
                new UpdateNewUnfinishedColumnForReports(),
                new DashboardCheckCreateUseDatasourceColumn(),
                new DashboardSetUseDatasourceToTrue()
            };
        }

        public override string ApplicationVersion { get { return "1.09.01"; } }
        public override int DatabaseVersion { get { return 19; } }

        public override bool CanRunUpdateScripts()
        {
            return true;
        }
    }
}
