/*
 * Holds document service settings: the API address and login, the storage account, container,
 * tenant and access key, the file-extension lists and MaxFilesOnce. Only ApiUrl is Required.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Lordenix.Application.Configuration
{
    public class DmsConfiguration : IConfigurationSettings
    {
        [Required]
        public string ApiUrl { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        
        public string StorageAccountName { get; set; }
        public string StorageContainerName { get; set; }
        public string TenantName { get; set; }
        public string AccessKey { get; set; }
        public string[] AllowedFileExtensions { get; set; }
        public string[] ThumbnailFileExtensions { get; set; }
        public int MaxFilesOnce { get; set; }
    }
}
