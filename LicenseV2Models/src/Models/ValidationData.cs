/*
 * Settable holder of the activation input (customer, location, frontend version and proxy
 * settings); OfflineLicenseHelper builds its request packet from one.
 */
namespace LicenseV2Models.Models
{
    public class ValidationData : IValidationData
    {
        public string CustomerCode { get; set; }
        public string CustomerPassword { get; set; }
        public string LocationCode { get; set; }
        public string FrontendVersion { get; set; }

        public string ProxyIp { get; set; }
        public int ProxyPort { get; set; }
        public string ProxyUsername { get; set; }
        public string ProxyPassword { get; set; }
    }
}
