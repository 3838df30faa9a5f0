using DimensionBackEnd.Models;
using Lordenix.DataAwareObject.AutoNumbering;
using Lordenix.Helpers;

namespace DimensionBackEnd.MEF
{
    public class MefModule
    {
        public void Initialize()
        {

        }

        public void Install()
        {
            CreateTables();
        }

        private void CreateTables()
        {
            new DimensionBackEnd.Models.Condition();
            new DimensionBackEnd.Models.Dimension();
            new DimensionBackEnd.Models.DimensionFieldCategory();
            new DimensionBackEnd.Models.DimensionLink();
            new DimensionBackEnd.Models.DimensionLocation();
            new DimensionBackEnd.Models.DimensionValue();
            new DimensionBackEnd.Models.DimensionValueField();
            new DimensionBackEnd.Models.LookupTable();
            new DimensionBackEnd.Models.RecordType();

            AutonumberController.CreateTableAndFunction(ModelCoreProviderHelper.CoreFetcher());
        }
    }
}
