/*
 * Stored license record with its code, registration and last check dates, a block flag, and the
 * IDs of the contract and device it belongs to. The parameterless constructor obtains the core
 * from ModelCoreProviderHelper.
 */
using Lordenix.Helpers;
using System;

namespace LicenseV2Models.Models
{
    public class License : Lordenix.DataAwareObject.DataAwareObject
    {
        public string Code { get; set; }
        public DateTime RegistrationDate { get; set; }
        public DateTime LastCheckDate { get; set; }
        public bool IsBlocked { get; set; }
        public long ContractID { get; set; }
        public long DeviceID { get; set; }


        public License() : this(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public License(Lordenix.LordenixCore core) : base(core)
        {
        }
    }
}
