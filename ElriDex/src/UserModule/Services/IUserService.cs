using ElriDex.UserModule.Models;
using System;
using System.Collections.Generic;

namespace ElriDex.UserModule.Services
{
    /// <summary>
    /// Interface IUserService
    /// </summary>
    public interface IUserService
    {
        /// <summary>
        /// Creates the specified user.
        /// </summary>
        /// <param name="user">Type of the user.</param>
        void Create(IUser user);

        /// <summary>
        /// Creates the user.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <param name="username">The username.</param>
        /// <param name="isActive">if set to <c>true</c> [is active].</param>
        /// <param name="userType">Type of the user.</param>
        /// <returns>IUser.</returns>
        IUser CreateUser(string email, string username, bool isActive, string userType = "User");

        /// <summary>
        /// Updates the specified identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="user">The user.</param>
        /// <returns>IUser.</returns>
        IUser Update(long id, IUser user);

        /// <summary>
        /// Determines whether [is username unique] [the specified user identifier].
        /// </summary>
        /// <param name="id">The user identifier.</param>
        /// <param name="username">The username.</param>
        /// <returns>
        ///   <c>true</c> if [is username unique] [the specified user identifier]; otherwise, <c>false</c>.
        /// </returns>
        bool IsUsernameUnique(long id, string username);

        /// <summary>
        /// Gets the by identifier.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <returns>IUser.</returns>
        IUser GetById(long userId);

        /// <summary>
        /// Gets the user by its evolution user id.
        /// </summary>
        /// <param name="evolutionUserId">The evolution user identifier.</param>
        /// <returns>IUser.</returns>
        IUser GetByEvolutionUserId(long evolutionUserId);

        /// <summary>
        /// Gets the by username.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <returns>IUser.</returns>
        IUser GetByUsername(string username);

        /// <summary>
        /// Gets the by email.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <returns>IUser.</returns>
        IUser GetByEmail(string email);

        /// <summary>
        /// Gets all.
        /// </summary>
        /// <returns>IEnumerable&lt;IUser&gt;.</returns>
        IEnumerable<IUser> GetAll();

        /// <summary>
        /// Adds the user to group.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="groupId">The group identifier.</param>
        /// <returns>IUserGroup.</returns>
        IUserGroup AddUserToGroup(long userId, long groupId);

        /// <summary>
        /// Deletes the specified identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        void Delete(long id);

        /// <summary>
        /// Gets the user groups.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <returns>IEnumerable&lt;IGroup&gt;.</returns>
        IEnumerable<IGroup> GetUserGroups(long userId);

        /// <summary>
        /// Stores the LDAP id on the user. GetMappedLdapIDs returns the ids stored this way.
        /// </summary>
        void MapLdapUser(long userId, Guid ldapUserId);

        IEnumerable<IUserType> GetUserTypes();

        IUserType GetUserType(long id);

        IEnumerable<Guid> GetMappedLdapIDs();

        /// <summary>
        /// Kept for existing callers. New code passes the user id to the overload below.
        /// </summary>
        [Obsolete("This method is deprecated, please use the other method.")]
        void SetUserSetting(IUser user, string settingName, string value);
        
        void SetUserSetting(long userId, string settingName, string value);
    }
}
