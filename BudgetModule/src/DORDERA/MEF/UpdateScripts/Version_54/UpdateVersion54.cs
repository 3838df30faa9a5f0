/*
 * Defines the version 54 database update, linked to application version 2.3.2.4. Its single script
 * adds account extension validations, and CanRunUpdateScripts returns true unconditionally.
 */
using System.Collections.Generic;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts;
using DORDERA.MEF.UpdateScripts.Version_54.Scripts;

namespace DORDERA.MEF.UpdateScripts.Version_54
{
    public class UpdateVersion54 : BudgetModuleUpdateVersion
    {
        public UpdateVersion54()
        {
            // The script list is built in the constructor, so it is filled as soon as an instance
            // exists.
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            this.UpdateScripts = new List<IUpdateScripts>
            {
                new AddAccountExtensionValidations(),
            };
        }

        public override string ApplicationVersion => "2.3.2.4";

        public override int DatabaseVersion => 54;

        public override bool CanRunUpdateScripts()
        {
            return true;
        }
    }
}
