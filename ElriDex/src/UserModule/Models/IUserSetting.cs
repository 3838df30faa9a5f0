/*
 * One named string setting value stored for a user id.
 */
using Lordenix.DataAwareObject;

namespace ElriDex.UserModule.Models
{
    public interface IUserSetting : IDataAwareObject
    {
        string Name { get; set; }
        string Value { get; set; }
        long UserID { get; set; }
    }
}
