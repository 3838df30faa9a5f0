/*
 * Stored device registration holding its key, platform, form factor, version and owning user id,
 * persisted as a data-aware object.
 */
using ElriDex.PushNotificationModule.Enums;
using Lordenix.DataAwareObject;

namespace ElriDex.PushNotificationModule.Models
{
    public interface IPushNotificationDevice : IDataAwareObject
    {
        string DeviceKey { get; set; }

        DevicePlatform DevicePlatform { get; set; }

        DeviceType Type { get; set; }

        string Version { get; set; }

        long UserID { get; set; }
    }
}
