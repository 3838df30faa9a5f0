/*
 * Binds the Azure AD settings. Instance, Domain, Tenant and ClientId are Required, so
 * data-annotation validation rejects a configuration missing any of them, while
 * SignUpSignInPolicyId may be left out.
 */
using System.ComponentModel.DataAnnotations;


namespace Lordenix.Application.Configuration
{
    /// <summary>
    /// Settings for Azure AD B2C
    /// </summary>
    public class AzureAdConfiguration : IConfigurationSettings
    {
        [Required]
        public string Instance { get; set; }
        [Required]
        public string Domain { get; set; }
        [Required]
        public string Tenant { get; set; }
        [Required]
        public string ClientId { get; set; }
        public string SignUpSignInPolicyId { get; set; }
    }
}
