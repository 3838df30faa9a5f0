/*
 * Static network values read once from Properties.Settings, plus the password that Utils.Encrypt
 * and Decrypt derive their key from.
 */
using LicenseV2Models.Properties;
using System.Linq;

namespace LicenseV2Models.Models.Settings
{
    public static class NetworkSettings
    {
        public static readonly string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
        public static readonly bool UseHttpPrefix = Properties.Settings.Default.UseHttpPrefix;
        public static readonly string BaseAddress = string.Join(string.Empty, UseHttpPrefix ? "https://" : string.Empty, Properties.Settings.Default.BaseAddress);
        public static readonly string PostUrl = Properties.Settings.Default.PostUrl;
        public static readonly string CheckUrl = Properties.Settings.Default.CheckUrl;
        public static readonly long MaxTimeDiffInSeconds = Properties.Settings.Default.MaxTimeDiffInSeconds;
    }
}
