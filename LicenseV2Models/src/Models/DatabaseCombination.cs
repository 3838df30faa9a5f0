/*
 * Stored record of a database server and database name under a contract ID. It is built from the
 * shared core like the other data-aware models.
 */
namespace LicenseV2Models.Models
{
    public class DatabaseCombination : Lordenix.DataAwareObject.DataAwareObject
    {
        public long ContractId { get; set; }
        public string DatabaseServer { get; set; }
        public string DatabaseName { get; set; }

        public DatabaseCombination() : this(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher())
        {
        }
        public DatabaseCombination(Lordenix.LordenixCore core) : base(core)
        {
        }
    }
}
