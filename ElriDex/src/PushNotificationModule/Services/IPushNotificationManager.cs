/*
 * Device lookup and push sending. Devices are fetched by key, all at once, by type, by platform or
 * both, by a caller predicate, or per user id with the same filters. The chosen devices then
 * receive a message and data string for a pushable object, or get tags added. The type and
 * platform filters are flags enum values.
 */
using ElriDex.PushNotificationModule.Enums;
using ElriDex.PushNotificationModule.Models;
using System;
using System.Collections.Generic;

namespace ElriDex.PushNotificationModule.Services
{
    public interface IPushNotificationManager
    {
        IEnumerable<String> DeviceTypeToName(DeviceType deviceType);

        IPushNotificationDevice GetDevice(string deviceKey);

        IEnumerable<IPushNotificationDevice> GetDevices();

        IEnumerable<IPushNotificationDevice> GetDevices(DeviceType deviceType);

        IEnumerable<IPushNotificationDevice> GetDevices(DevicePlatform platform);

        IEnumerable<IPushNotificationDevice> GetDevices(DeviceType deviceType, DevicePlatform platform);

        /// <summary>
        /// The two predicate overloads return List rather than IEnumerable; what their long
        /// arguments mean is up to the implementation.
        /// </summary>
        List<IPushNotificationDevice> GetDevices(Func<long, bool> checkAction);

        List<IPushNotificationDevice> GetDevices(Func<long, long, bool> checkAction);
        
        IEnumerable<IPushNotificationDevice> GetDevicesByUserID(long userID);

        IEnumerable<IPushNotificationDevice> GetDevicesByUserID(long userID, DevicePlatform platform);

        IEnumerable<IPushNotificationDevice> GetDevicesByUserID(long userID, DeviceType deviceType);

        IEnumerable<IPushNotificationDevice> GetDevicesByUserID(long userID, DeviceType deviceType, DevicePlatform platform);

        void SendNotifications(IPushNotificatable pushableObject, IEnumerable<IPushNotificationDevice> devices,
                               string message, string data);

        void AddTagsToDevices(IEnumerable<IPushNotificationDevice> pushNotificationDevices, IEnumerable<string> tags);
    }
}
