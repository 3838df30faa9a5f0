/*
 * Menu item states, numbered from 1, so default(MenuItemStatus), zero, has no name.
 */
namespace ElriDex.Layout.Enums
{
    public enum MenuItemStatus
    {
        Default = 1,
        Edited = 2
    }
}
