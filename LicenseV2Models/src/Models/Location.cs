/*
 * Stored company location with a name, code and IP address. EnumHelper.ContractLimit quotes this
 * IP when it reports an IpInvalid mismatch.
 */
using Lordenix.Helpers;

namespace LicenseV2Models.Models
{
    public class Location : Lordenix.DataAwareObject.DataAwareObject
    {
        public long CompanyID { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string IP { get; set; }

        public Location() : this(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public Location(Lordenix.LordenixCore core) : base(core)
        {
        }
    }
}
