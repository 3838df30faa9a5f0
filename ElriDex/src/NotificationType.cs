/*
 * Bit flags that can be combined; for example Email | PersonalMessage is 0x05. PushNotification
 * and PersonalMessage share one description.
 */
using System.ComponentModel;

namespace ElriDex
{
    [System.Flags]
    public enum NotificationType
    {
        [Description("No notifications")]
        None = 0x00,
        [Description("E-mail")]
        Email = 0x01,
        [Description("Personal message")]
        PushNotification = 0x02,
        [Description("Personal message")]
        PersonalMessage = 0x04
    }
}
