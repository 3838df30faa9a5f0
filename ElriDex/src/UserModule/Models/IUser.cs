/*
 * User contract carrying login, contact, activity, reseller and LDAP identity fields, a user type
 * and read-only groups. Additional settings are loaded by user id into AddtionalSettings. Object
 * permissions come back as object lists, for either a data-aware object or a table name.
 */
using ElriDex.Models;
using Lordenix.DataAwareObject;
using System;
using System.Collections.Generic;

namespace ElriDex.UserModule.Models
{
    /// <summary>
    /// Extends the Lordenix IUser with application fields, groups, object permissions and settings.
    /// </summary>
    public interface IUser : IDataAwareObject, IValidatable, Lordenix.Security.UserManagement.IUser
    {
        long ID { get; set; }
        string Username { get; set; }
        string Password { get; set; }
        string Email { get; set; }
        bool IsActive { get; set; }
        long ResellerId { get; set; }
        List<IAdditionalUserSettingsBase> AddtionalSettings { get; set; }

        Guid LdapUserID { get; set; }

        IUserType UserType { get; set; }
        IEnumerable<IGroup> Groups { get; }
        long EvolutionUserId { get; set; }

        void LoadAddtionalSettings(long ID);
        bool IsType(params string[] userType);

        List<object> GetObjectPermissions(Lordenix.DataAwareObject.DataAwareObject dao);
        List<object> GetObjectPermissions(string objectTableName);

        /// <summary>
        /// Settings are written as object but read back as string.
        /// </summary>
        void SetUserSetting(string settingName, object value);
        string GetUserSetting(string settingName);

        void SetPassword(string password);
    }
}
