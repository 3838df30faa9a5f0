/*
 * Holds the single Required flag NotifyNLog for the exception settings.
 */
using System.ComponentModel.DataAnnotations;


namespace Lordenix.Application.Configuration
{
    public class ExceptionalConfiguration : IConfigurationSettings
    {
        [Required]
        public bool NotifyNLog { get; set; }
    }
}
