/*
 * Stored link row pairing a contract ID with a product ID. The parameterless constructor fetches
 * the core through ModelCoreProviderHelper.
 */
namespace LicenseV2Models.Models
{
    public class ContractToModule : Lordenix.DataAwareObject.DataAwareObject
    {
        public long ContractID { get; set; }
        public long ProductID { get; set; }

        public ContractToModule() : this(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher())
        {
        }
        public ContractToModule(Lordenix.LordenixCore core) : base(core)
        {
        }
    }
}
