using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using System.ComponentModel.DataAnnotations;

namespace Lordenix.Ftp
{
    public class FtpServer : DataAwareObject.DataAwareObject
    {
        [Required]
        [MaxLength(8)]
        [Unique]
        public string Code { get; set; }

        [Required]
        [MaxLength(64)]
        public string Name { get; set; }

        [Required]
        [MaxLength(512)]
        public string Description { get; set; }

        /// <summary>
        /// Set only internally. FtpService keeps the stored value on update and refuses deletion
        /// while it is set.
        /// </summary>
        public bool IsLocked { get; set; }

        [Required]
        [MaxLength(128)]
        public string Host { get; set; }

        [Required]
        [MaxLength(128)]
        public string Username { get; set; }

        /// <summary>
        /// Holds the AES-encrypted form written by FtpService. The clients decrypt it before
        /// connecting.
        /// </summary>
        [MaxLength(256)]
        public string Password { get; set; }

        [MaxLength(1024)]
        public string DefaultPath { get; set; }

        /// <summary>
        /// The parameterless constructor takes the core from ModelCoreProviderHelper.
        /// </summary>
        public FtpServer(LordenixCore core) : base(core)
        {
        }

        public FtpServer() : this(ModelCoreProviderHelper.CoreFetcher())
        {
        }
    }
}
