/*
 * Flags enum of device form factors; All is Phone|Tablet = 3, None is 0.
 */
using System;
using System.ComponentModel;

namespace ElriDex.PushNotificationModule.Enums
{
    [Flags]
    public enum DeviceType
    {
        [Description("Unknown")]
        None = 0,

        [Description("Phone")]
        Phone = 1,

        [Description("Tablet")]
        Tablet = 2,

        All = Phone | Tablet
    }
}
