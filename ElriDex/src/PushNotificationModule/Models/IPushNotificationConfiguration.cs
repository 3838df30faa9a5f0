/*
 * Push settings: Apple certificate file and password, a GCM key, a Windows hub connection and
 * path, and active and development switches. CanNotifyWindows is read-only.
 */
namespace ElriDex.PushNotificationModule.Models
{
    public interface IPushNotificationConfiguration
    {
        string AppleCertificatePassword { get; set; }

        string AppleCertificateFilePath { get; set; }

        string GcmApiKey { get; set; }

        bool IsActive { get; set; }

        bool IsDevelopment { get; set; }

        string MpnsNotificationHubConnectionString { get; set; }

        string MpnsNotificationHubPath { get; set; }

        bool CanNotifyWindows { get; }
    }
}
