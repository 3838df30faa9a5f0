/*
 * Stored machine record with a hardware code and name, tied to a contract ID and flagged active or
 * not. It is constructed from the shared core.
 */
using Lordenix.Helpers;

namespace LicenseV2Models.Models
{
    public class Device : Lordenix.DataAwareObject.DataAwareObject
    {
        public string HardwareCode { get; set; }
        public string Name { get; set; }
        public long ContractID { get; set; }
        public bool IsActive { get; set; }

        public Device() : this(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public Device(Lordenix.LordenixCore core) : base(core)
        {
        }
    }
}
