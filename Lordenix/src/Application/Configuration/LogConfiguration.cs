/*
 * Logging settings: a connection string, minimum and maximum level names, and two switches. Unlike
 * its neighbours, it does not implement IConfigurationSettings.
 */
using System.Web;

namespace Lordenix.Application.Configuration
{
    public class LogConfiguration
    {
        public string ConnectionString { get; set; }
        public bool RegisterDefaultLayoutRenderers { get; set; }
        public string MinLevel { get; set; }
        public string MaxLevel { get; set; }
        public bool LogToExceptional { get; set; }
    }
}
