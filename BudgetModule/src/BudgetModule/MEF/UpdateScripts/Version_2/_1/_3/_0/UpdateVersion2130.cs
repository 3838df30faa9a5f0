using BudgetModule.BLL.Models.PMS;
using BudgetModule.MEF.UpdateScripts.Version_2._1._3._0.Scripts;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._3._0
{
    /// <summary>
    ///     Update script container for updating from 2.1.3.2 to 2.1.3.3
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class UpdateVersion2130 : BudgetModuleUpdateVersion
    {
        /// <summary>
        ///     Constructor
        /// </summary>
        public UpdateVersion2130()
        {
            // Builds the script list once, when the container is constructed.
            InitUpdateScripts();
        }

        /// <summary>
        ///     Initialize Update scripts list
        /// </summary>
        private void InitUpdateScripts()
        {
            // Each script's list position matches its UpdateScriptRunOrder (1, 2, 3 for the first
            // three). So the KPI code move and the SDBIP budget totals run before the stored
            // procedures are dropped.
            UpdateScripts = new List<IUpdateScripts>
            {
                new UpdateKpiHeaderCodeToIdpRefNo(),
                new UpdateSdbipTotalBudget(),
                new DropStoredProcedures(),
                new UpdateValidationScript(),
                new UpdateSwitchTypeScript(),
                new UpdateValidationSwitchScript(),
                new UpdateVirementLineChangeFromDateAndToDate()
            };
        }

        /// <summary>
        ///     New application version
        /// </summary>
        public override string ApplicationVersion => "2.1.3.3";

        /// <summary>
        ///     New database version
        /// </summary>
        public override int DatabaseVersion => 43;

        /// <summary>
        ///     Indicates whether the update can be run.
        /// </summary>
        /// <returns>True if can continue, False if not</returns>
        public override bool CanRunUpdateScripts()
        {
            var kpi = new KpiHeader();
            // Always returns true, so this update is never blocked here.
            return true;
        }
    }
}
