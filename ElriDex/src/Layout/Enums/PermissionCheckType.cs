/*
 * How a menu item's permission is checked; Default is zero, the enum default.
 */
namespace ElriDex.Layout.Enums
{
    public enum PermissionCheckType
    {
        Default,
        None,
        Custom
    }
}
