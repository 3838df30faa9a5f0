using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts;
using System.Collections.Generic;

namespace DORDERA.MEF.UpdateScripts.Version_59
{
    /// <summary>
    /// Database version 59: the agent and copy-accounts stored procedures and the default Sage group.
    /// </summary>
    public class UpdateVersion59 : BudgetModuleUpdateVersion
    {
        public UpdateVersion59()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            // Run order comes from each script's UpdateScriptRunOrder, not from this list. LINQ
            // OrderBy is stable, so list order only breaks ties between equal values.
            UpdateScripts = new List<IUpdateScripts>
            {
                new Scripts.AddUpdateAgent(),
                new Scripts.AddUpdateAgentSimple(),
                new Scripts.AddUpdateAgentGroup(),
                new Scripts.CreateDefaultSageGroup(),
                new Scripts.AddCopyAccounts()
            };
        }

        public override string ApplicationVersion => "2.3.2.7";

        public override int DatabaseVersion => 59;

        public override bool CanRunUpdateScripts()
        {
            return true;
        }
    }
}
