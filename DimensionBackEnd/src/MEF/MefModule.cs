/*
 * Exports the dimension module to MEF under the IMefModule contract so a host can discover it.
 * Initialize does nothing; Install builds the module's storage and the auto-numbering table and
 * function.
 */
using System.ComponentModel.Composition;
using DimensionBackEnd.Models;
using ElriDex.Enums;
using ElriDex.MEF;
using Lordenix.DataAwareObject.AutoNumbering;
using Lordenix.Helpers;

namespace DimensionBackEnd.MEF
{
    [Export(typeof(IMefModule))]
    public class MefModule : IMefModule
    {
        public Module ModuleType => Module.DimensionModule;

        public void Initialize(MefInstallationContext context)
        {

        }

        public void Install(MefInstallationContext context)
        {
            CreateTables();
        }

        private void CreateTables()
        {
            // Each model is constructed only for what its base constructor does, and the instance
            // is discarded.
            new DimensionBackEnd.Models.Condition();
            new DimensionBackEnd.Models.Dimension();
            new DimensionBackEnd.Models.DimensionFieldCategory();
            new DimensionBackEnd.Models.DimensionLink();
            new DimensionBackEnd.Models.DimensionLocation();
            new DimensionBackEnd.Models.DimensionValue();
            new DimensionBackEnd.Models.DimensionValueField();
            new DimensionBackEnd.Models.LookupTable();
            new DimensionBackEnd.Models.RecordType();

            // Uses the shared core from the helper, not one passed in through the installation
            // context.
            AutonumberController.CreateTableAndFunction(ModelCoreProviderHelper.CoreFetcher());
        }
    }
}
