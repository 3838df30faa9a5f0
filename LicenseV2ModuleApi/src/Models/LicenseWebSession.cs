using Lordenix;
using Lordenix.Helpers;

namespace LicenseV2ModuleApi.Models
{
    /// <summary>
    /// The licence stored for this product on one machine: the codes the server answered with and
    /// the encrypted raw packet the offline check reads. With no TableName attribute the table is
    /// "_as_" + application name + "_LicenseWebSession".
    /// </summary>
    public class LicenseWebSession : Lordenix.DataAwareObject.DataAwareObject
    {
        public LicenseWebSession() : this(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public LicenseWebSession(LordenixCore core) : base(core)
        {
        }

        public string LicenseCode { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerPassword { get; set; }
        public string LocationCode { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string ModuleCodes { get; set; }
        public string ModuleNames { get; set; }
        public string FrontendVersion { get; set; }
        public string HardwareCode { get; set; }
        public string ComputerName { get; set; }
        public string RawLicenseData { get; set; }
        public string ProxyIp { get; set; }
        public int ProxyPort { get; set; }
        public string ProxyUsername { get; set; }
        public string ProxyPassword { get; set; }
    }
}
