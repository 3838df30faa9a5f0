using Lordenix.DataAwareObject;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.MEF.UpdateScripts.Version_51.Scripts;
using BudgetModule.MEF.UpdateScripts.Version52.Scripts;
using System.Collections.Generic;

namespace BudgetModule.MEF.UpdateScripts.Version_52
{
    public class UpdateVersion52 : BudgetModuleUpdateVersion
    {
        public UpdateVersion52() : base()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            // In the order of execution
            this.UpdateScripts = new List<IUpdateScripts>()
            {                                
                new AddDashboardWidgets()

            };
        }

        public override string ApplicationVersion => "2.2.1.13";

        public override int DatabaseVersion => 52;

        /// <summary>
        /// No precondition: the step is always allowed to run.
        /// </summary>
        public override bool CanRunUpdateScripts()
        {
            return true;
        }
    }
}
