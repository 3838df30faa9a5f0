/*
 * Notification modes; 0, AlwaysNotify, is the default the stored procedures apply.
 */
namespace Diagnostics.BLL.Enums
{
    public enum NotificationType
    {
        AlwaysNotify = 0,
        NotifyErrorsOnly = 1
    }
}
