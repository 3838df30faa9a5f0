using BudgetModule.MEF.UpdateScripts;
using DORDERA.MEF.UpdateScripts.Version_61.Scripts;
using System.Collections.Generic;

namespace DORDERA.MEF.UpdateScripts.Version_61
{
    /// <summary>
    /// Update the database from DbVersion 60 to 61, add the 2.3.2.10 release.
    /// </summary>
    public class UpdateVersion61 : BudgetModuleUpdateVersion
    {
        public UpdateVersion61()
        {
            InitUpdateScripts();
        }

        /// <summary>
        /// Initializes the update scripts.
        /// </summary>
        private void InitUpdateScripts()
        {
            // Each instance builds its own list holding a new AddForgotPasswordMail.
            UpdateScripts = new List<Lordenix.Helpers.Update.Interfaces.IUpdateScripts>()
            {
                new AddForgotPasswordMail(),
            };
        }

        public override string ApplicationVersion { get { return "2.3.2.10"; } }

        public override int DatabaseVersion { get { return 61; } }

        /// <summary>
        /// Returns true unconditionally; nothing in this class holds the scripts back.
        /// </summary>
        public override bool CanRunUpdateScripts()
        {
            return true;
        }

    }


}
