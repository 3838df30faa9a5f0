using System.Collections.Generic;

namespace ElriDex.PushNotificationModule.Models
{
    /// <summary>
    /// Implemented by objects whose notifications go to the tag groups returned by GetTags.
    /// </summary>
    public interface IPushNotificatable
    {
        /// <summary>
        /// Tag names are used by platforms to be able to send to certain tag groups.
        /// </summary>
        IEnumerable<string> GetTags();
    }
}
