/*
 * Settings for an exception store: the application name, the store Type, the connection string,
 * and whether full stack traces are appended. Every property is Required.
 */
using System.ComponentModel.DataAnnotations;

namespace Lordenix.Application.Configuration
{
    public class ExceptionalStoreConfiguration : IConfigurationSettings
    {
        [Required]
        public string ApplicationName { get; set; }

        [Required]
        public string Type { get; set; }

        [Required]
        public string ConnectionString { get; set; }

        [Required]
        public bool AppendFullStackTraces { get; set; }
    }
}
