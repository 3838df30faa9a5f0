using ElriDex.Models;
using ElriDex.UserModule.Models;
using Lordenix;
using Lordenix.DataAwareObject;
using System;
using System.Collections.Generic;

namespace TorviVan.Models.UserModule
{
    /// <summary>
    /// A row of the program's user table UM_User, as the user services hand it out. Only the columns
    /// the program itself names are read (ID, Username, Email, DisplayName, EvolutionUserId,
    /// UserTypeId); the table belongs to the user module, so it is never built from this class.
    /// User type 1 is the super admin, as the workflow's super admin lookup reads it.
    /// </summary>
    [TableName("UM_User")]
    [DisableTableBuild]
    public class User : DataAwareObject, IUser
    {
        public User(LordenixCore core) : base(core)
        {
        }

        public string Username { get; set; }
        public string Email { get; set; }
        public string DisplayName { get; set; }
        public long EvolutionUserId { get; set; }
        public long UserTypeId { get; set; }

        [IgnoreProperty]
        public bool IsSuperAdmin => UserTypeId == 1;

        /// <summary>
        /// The program holds no grants of permission keys (they live in the user module's store),
        /// so only the super admin holds every permission and other users hold none.
        /// </summary>
        public bool HasPermission(Guid permissionKey)
        {
            return IsSuperAdmin;
        }

        // Not read from UM_User: the program names no such columns, or (the password hash) reads
        // them only in its own SQL.
        [IgnoreProperty]
        public string Password { get; set; }
        [IgnoreProperty]
        public bool IsActive { get; set; }
        [IgnoreProperty]
        public long ResellerId { get; set; }
        [IgnoreProperty]
        public List<IAdditionalUserSettingsBase> AddtionalSettings { get; set; }
        [IgnoreProperty]
        public Guid LdapUserID { get; set; }
        [IgnoreProperty]
        public IUserType UserType { get; set; }
        [IgnoreProperty]
        public IEnumerable<IGroup> Groups { get; }

        public void LoadAddtionalSettings(long ID)
        {
            throw new NotSupportedException("User settings are kept by the user module, not by this program.");
        }

        public bool IsType(params string[] userType)
        {
            throw new NotSupportedException("User type names are kept by the user module, not by this program.");
        }

        public List<object> GetObjectPermissions(Lordenix.DataAwareObject.DataAwareObject dao)
        {
            throw new NotSupportedException("Object permissions are kept by the user module, not by this program.");
        }

        public List<object> GetObjectPermissions(string objectTableName)
        {
            throw new NotSupportedException("Object permissions are kept by the user module, not by this program.");
        }

        public void SetUserSetting(string settingName, object value)
        {
            throw new NotSupportedException("User settings are kept by the user module, not by this program.");
        }

        public string GetUserSetting(string settingName)
        {
            throw new NotSupportedException("User settings are kept by the user module, not by this program.");
        }

        public void SetPassword(string password)
        {
            throw new NotSupportedException("Passwords are changed through the password reset service.");
        }

        public ErrorCollection GetValidationErrors()
        {
            throw new NotSupportedException("Users are edited by the user module, not by this program.");
        }
    }
}
