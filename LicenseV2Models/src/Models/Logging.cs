/*
 * Stored log entry recording an action and a message, with the contract ID, license ID and client
 * IP involved. Its constructors take the core directly or fetch it through
 * ModelCoreProviderHelper.
 */
using Lordenix.Helpers;
using System;

namespace LicenseV2Models.Models
{
    public class Logging : Lordenix.DataAwareObject.DataAwareObject
    {
        public long ContractID { get; set; }
        public string Action { get; set; }
        public string Message { get; set; }
        public long LicenseID { get; set; }
        public string ClientIP { get; set; }

        public Logging() : this(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public Logging(Lordenix.LordenixCore core) : base(core)
        {
        }
    }
}
