using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts.Version_2._1._3._4.Scripts;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._3._4
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersion2134:BudgetModuleUpdateVersion
    {
        public UpdateVersion2134()
        {
            // UpdateScripts must be filled here so the list is ready as soon as the object is
            // constructed.
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            // The shown scripts sit at the positions their run orders give: DropStoredProcedures
            // is second (order 2) and EnsureServiceMappingNTDescriptionExists is eighth (order 8).
            UpdateScripts = new List<IUpdateScripts>
            {
              new SetPmsScorecards(),
              new DropStoredProcedures(),
              new UpdateValidateDatabaseScript(),
              new UpdateScoaVersionDordera(),
              new UpdateScoaVersionSage(),
              new UpdateScoaVersion(),
              new UpdateScoaValidation(),
              new EnsureServiceMappingNTDescriptionExists(),
              new RunMasterQuery()

             };
        }

        public override string ApplicationVersion
        {
            get { return "2.1.3.4"; }
        }

        public override int DatabaseVersion
        {
            get { return 44; }
        }

        /// <summary>
        /// There is no precondition, so the scripts run whenever this update is applied.
        /// </summary>
        public override bool CanRunUpdateScripts()
        {
            return true;
        }
    }
}
