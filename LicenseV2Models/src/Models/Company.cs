/*
 * Stored company record with login password, email, reseller flag and seller ID. The parameterless
 * constructor passes the core from ModelCoreProviderHelper.CoreFetcher to the core-taking
 * constructor.
 */
using Lordenix.Helpers;

namespace LicenseV2Models.Models
{
    public class Company : Lordenix.DataAwareObject.DataAwareObject
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public bool IsReseller { get; set; }
        public long SellerID { get; set; }
        public bool IsActive { get; set; }


        public Company() : this(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public Company(Lordenix.LordenixCore core) : base(core)
        {
        }
    }
}
