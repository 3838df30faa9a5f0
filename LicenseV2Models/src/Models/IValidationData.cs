namespace LicenseV2Models.Models
{
    /// <summary>
    /// The data a user enters to activate or re-validate a license.
    /// </summary>
    public interface IValidationData
    {
        string CustomerCode { get; set; }
        string CustomerPassword { get; set; }
        string LocationCode { get; set; }
        string FrontendVersion { get; set; }

        string ProxyIp { get; set; }
        int ProxyPort { get; set; }
        string ProxyUsername { get; set; }
        string ProxyPassword { get; set; }
    }
}
