using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts.Version_2._2._1._0.Scripts;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._2._1._0
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersion2210 : BudgetModuleUpdateVersion
    {
        /// <summary>
        /// The script list is filled in the constructor, so it is ready as soon as the object
        /// exists.
        /// </summary>
        public UpdateVersion2210()
        {
            // Then init the update scripts
            this.InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            this.UpdateScripts = new List<IUpdateScripts>
            {
                new UpdateStoredProcedure()
            };
        }

        public override string ApplicationVersion
        {
            get { return "2.2.1.1"; }
        }

        public override int DatabaseVersion
        {
            get { return 48; }
        }

        /// <summary>
        /// Always true; no precondition is checked before the scripts run.
        /// </summary>
        public override bool CanRunUpdateScripts()
        {
            return true;
        }
    }
}
