/*
 * Permission targets with the single-bit values 1 and 2, declared without the Flags attribute.
 */
namespace ElriDex.Enums
{
    public enum PermissionType
    {
        Objects = 0x01,
        Categories = 0x02,
    }
}
