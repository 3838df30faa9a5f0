/*
 * Stored product with a code, a name and a parent product ID. ProductWrapper lists its modules
 * using this same type.
 */
using Lordenix.Helpers;

namespace LicenseV2Models.Models
{
    public class Product : Lordenix.DataAwareObject.DataAwareObject
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public long ParentProductID { get; set; }

        public Product() : this(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public Product(Lordenix.LordenixCore core) : base(core)
        {
        }
    }
}
