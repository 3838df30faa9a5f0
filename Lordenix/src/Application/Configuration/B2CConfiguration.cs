using System.Web;

namespace Lordenix.Application.Configuration
{
    /// <summary>
    /// Settings for Azure AD B2C
    /// </summary>
    public class B2CConfiguration : IConfigurationSettings
    {
        /// <summary>
        /// None of these carry validation attributes, so any may be null.
        /// </summary>
        public string Authority { get; set; }
        public string Audience { get; set; }
        public string StsDiscoveryEndpoint {get; set;}
    }
}
