/*
 * Links a user to a group by both ids and loaded objects, and returns its own validation errors.
 */
using ElriDex.Models;
using Lordenix.DataAwareObject;

namespace ElriDex.UserModule.Models
{
    public interface IUserGroup : IDataAwareObject
    {
        long UserId { get; set; }
        long GroupId { get; set; }
        IGroup Group { get; set; }
        IUser User { get; set; }

        ErrorCollection GetValidationErrors();
    }
}
