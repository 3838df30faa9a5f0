using Lordenix.DataAwareObject;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.MEF.UpdateScripts.Version_51.Scripts;
using System.Collections.Generic;

namespace BudgetModule.MEF.UpdateScripts.Version_51
{
    public class UpdateVersion51 : BudgetModuleUpdateVersion
    {
        public UpdateVersion51() : base()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            // In the order of execution
            this.UpdateScripts = new List<IUpdateScripts>()
            {                                
                new AddAccountPush()

            };
        }

        public override string ApplicationVersion => "2.2.1.12";

        public override int DatabaseVersion => 51;

        /// <summary>
        /// Returns true unconditionally, so nothing is checked before the script runs.
        /// </summary>
        public override bool CanRunUpdateScripts()
        {
            return true;
        }
    }
}
