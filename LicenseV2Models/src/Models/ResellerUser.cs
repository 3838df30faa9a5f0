/*
 * Stored link row pairing a user ID with a company ID. It is built from the shared core like the
 * other models.
 */
namespace LicenseV2Models.Models
{
    public class ResellerUser : Lordenix.DataAwareObject.DataAwareObject
    {
        public long UserID { get; set; }
        public long CompanyID { get; set; }

        public ResellerUser() : this(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher())
        {
        }
        public ResellerUser(Lordenix.LordenixCore core) : base(core)
        {
        }
    }
}
