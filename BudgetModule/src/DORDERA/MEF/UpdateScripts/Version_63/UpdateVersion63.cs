/*
 * Defines database version 63 of the budget module for application version 2.3.4.10. The
 * constructor fills UpdateScripts with three scripts in list order, and CanRunUpdateScripts always
 * returns true, so no check here blocks them.
 */
using BudgetModule.MEF.UpdateScripts;
using System.Collections.Generic;

namespace DORDERA.MEF.UpdateScripts.Version_63
{
    public class UpdateVersion63 : BudgetModuleUpdateVersion
    {

        public UpdateVersion63()
        {
            this.InitUpdateScripts();
        }
        private void InitUpdateScripts()
        {
            // Each instance builds fresh script objects and assigns a new list.
            this.UpdateScripts = new List<Lordenix.Helpers.Update.Interfaces.IUpdateScripts>()
                                {
                                    new Version_63.Scripts.AddPushStoredProc(),
                                    new Version_63.Scripts.CreateTables(),
                                    new Version_63.Scripts.AddCreateBudgetStoredProc()
                                };
        }




        public override string ApplicationVersion => "2.3.4.10";

        public override int DatabaseVersion => 63;

        public override bool CanRunUpdateScripts()
        {
            return true;
        }
    }
}
