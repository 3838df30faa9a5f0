using BudgetModule.MEF.UpdateScripts;
using DORDERA.MEF.UpdateScripts.Version_60.Scripts;
using System.Collections.Generic;

namespace DORDERA.MEF.UpdateScripts.Version_60
{
    /// <summary>
    /// Update the database from DbVersion 59 to 60, add the 2.3.2.7 release.
    /// </summary>
    public class UpdateVersion60 : BudgetModuleUpdateVersion
    {
        public UpdateVersion60()
        {
            InitUpdateScripts();
        }

        /// <summary>
        /// Initializes the update scripts.
        /// </summary>
        private void InitUpdateScripts()
        {
            UpdateScripts = new List<Lordenix.Helpers.Update.Interfaces.IUpdateScripts>()
            {
                new UpdateAccountInsertQuery(),
            };
        }

        public override string ApplicationVersion { get { return "2.3.2.7"; } }

        public override int DatabaseVersion { get { return 60; } }

        /// <summary>
        /// No check is made here; this override returns true in every case.
        /// </summary>
        public override bool CanRunUpdateScripts()
        {
            return true;
        }
    }
}
