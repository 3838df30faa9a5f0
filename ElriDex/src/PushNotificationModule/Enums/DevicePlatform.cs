/*
 * Flags enum of push platforms, each a separate bit, with a display name in its Description
 * attribute.
 */
using System;
using System.ComponentModel;

namespace ElriDex.PushNotificationModule.Enums
{
    [Flags]
    public enum DevicePlatform
    {
        [Description("Unknown")]
        None = 0,

        [Description("IOS")]
        IOS = 1,

        [Description("Android")]
        Android = 2,

        [Description("Windows Phone 8")]
        Win8 = 4,

        [Description("Tizen")]
        Tizen = 8,

        [Description("Generic")]
        Generic = 16,

        /// <summary>
        /// All is 1|2|4 = 7, so it leaves out Tizen (8) and Generic (16); Windows is just another
        /// name for Win8 (4).
        /// </summary>
        All = IOS | Android | Win8,
        Windows = Win8,
    }
}
