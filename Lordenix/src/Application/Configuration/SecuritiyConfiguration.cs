/*
 * Holds the CspForm string array used for the security settings.
 */
namespace Lordenix.Application.Configuration
{
    public class SecuritiyConfiguration : IConfigurationSettings
    {
        public string[] CspForm { get; set; }
    }
}
