/*
 * Stored product version with a code, an owning product ID, a VersionType, a block flag and a
 * newest flag. The parameterless constructor fetches the core from ModelCoreProviderHelper.
 */
using Lordenix.Helpers;
using LicenseV2Models.Enums;
using System;

namespace LicenseV2Models.Models
{
    public class Version : Lordenix.DataAwareObject.DataAwareObject
    {
        public string Code { get; set; }
        public long ProductID { get; set; }
        public VersionType Type { get; set; }
        public bool IsBlocked { get; set; }
        public bool IsNewest { get; set; }

        public Version() : this(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public Version(Lordenix.LordenixCore core) : base(core)
        {
        }
    }
}
