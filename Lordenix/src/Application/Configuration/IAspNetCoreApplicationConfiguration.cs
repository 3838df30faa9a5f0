/*
 * Extends the base configuration settings with admin IP addresses and CORS settings.
 */
using System.Collections.Generic;
namespace Lordenix.Application.Configuration
{
    public interface IAspNetCoreApplicationConfiguration : IConfigurationSettings
    {
        IEnumerable<string> AdminIpAddresses { get; set; }
        CorsConfiguration Cors { get; set; }

    }
}
