/*
 * Maps an object type to its table and filter column, with a permission type; ID is read-only.
 */
using ElriDex.Enums;

namespace ElriDex.UserModule.Models
{
    public interface IRelation
    {
        long ID { get; }
        string ObjectType { get; set; }
        string ObjectTableName { get; set; }
        string FilterColumn { get; set; }
        PermissionType PermissionType { get; set; }
    }
}
