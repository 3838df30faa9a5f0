/*
 * Settings for the Angular client. The CDN base URL must be a valid URL, and Version and
 * NgDeployUrl must be Required and at least one character long.
 */
using System.ComponentModel.DataAnnotations;


namespace Lordenix.Application.Configuration
{
    public class NgAppConfiguration : IConfigurationSettings
    {
        [Required]
        [Url]
        public string CdnBaseUrl { get; set; }

        [Required]
        [MinLength(1)]
        public string Version { get; set; }

	    [Required] [MinLength(1)] public string NgDeployUrl { get; set; }
    }
}
