/*
 * Stored user type with a name, description and long sort order.
 */
using Lordenix.DataAwareObject;

namespace ElriDex.UserModule.Models
{
    public interface IUserType : IDataAwareObject
    {
        string Name { get; set; }
        string Description { get; set; }
        long SortOrder { get; set; }
    }
}
