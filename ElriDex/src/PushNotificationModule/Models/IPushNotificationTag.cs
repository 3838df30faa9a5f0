namespace ElriDex.PushNotificationModule.Models
{
    /// <summary>
    /// Supplies the single tag that push notifications for this object are sent to.
    /// </summary>
    public interface IPushNotificationTag
    {
        /// <summary>
        /// Returns the tag to send push notifications to
        /// </summary>
        string GetPushNotificationTag();
    }
}
