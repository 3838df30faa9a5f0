/*
 * Stored link row pairing a company ID with a product ID. The parameterless constructor gets the
 * core from ModelCoreProviderHelper.
 */
namespace LicenseV2Models.Models
{
    public class ProductToReseller : Lordenix.DataAwareObject.DataAwareObject
    {
        public long CompanyID { get; set; }
        public long ProductID { get; set; }

        public ProductToReseller() : this(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher())
        {
        }
        public ProductToReseller(Lordenix.LordenixCore core) : base(core)
        {
        }
    }
}
