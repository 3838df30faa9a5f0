/*
 * Mail server settings. Username, password, host and port are Required, while the SSL flag, sender
 * address and EmailEnabled switch are optional.
 */
using System.ComponentModel.DataAnnotations;

namespace Lordenix.Application.Configuration
{
    public class SmtpConfiguration : IConfigurationSettings
    {
        [Required]
        public string Username { get; set; }

        [Required]
        public string Password { get; set; }

        [Required]
        public string SMTPHost { get; set; }

        [Required]
        public int Port { get; set; }

        public bool UseSSL { get; set; }

        public string SenderEmail { get; set; }

        public bool EmailEnabled { get; set; }
    }
}
