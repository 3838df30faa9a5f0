using ElriDex.UserModule.Models;
using System;
using System.Collections.Generic;

namespace ElriDex.UserModule.Services
{
    /// <summary>
    /// Note the argument order: AddUserToGroup here takes (groupId, userId), while
    /// IUserService.AddUserToGroup takes (userId, groupId).
    /// </summary>
    public interface IGroupService
    {
        /// <summary>
        /// Adds the user to group.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        /// <param name="userId">The user identifier.</param>
        void AddUserToGroup(long groupId, long userId);

        /// <summary>
        /// Deletes the user from group.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        /// <param name="userId">The user identifier.</param>
        void DeleteUserFromGroup(long groupId, long userId);

        /// <summary>
        /// Removes the user from group.
        /// </summary>
        /// <param name="groupID">The local ID.</param>
        /// <param name="userID">The remote ID.</param>
        /// <returns>
        ///   <c>true</c> if removed, <c>false</c> otherwise.
        /// </returns>
        bool RemoveUserFromGroup(long groupID, long userID);

        /// <summary>
        /// Returns default user group
        /// </summary>
        IGroup GetDefaultUserGroup();

        /// <summary>
        /// Gets the by name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>IGroup.</returns>
        IGroup GetByName(string name);

        /// <summary>
        /// Gets the groups.
        /// </summary>
        /// <returns>IEnumerable&lt;IGroup&gt;.</returns>
        IEnumerable<IGroup> GetGroups();

        /// <summary>
        /// Gets the users.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        /// <returns>IEnumerable&lt;IUser&gt;.</returns>
        IEnumerable<IUser> GetUsers(long groupId);

        /// <summary>
        /// Creates the group.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        /// <returns>IGroup.</returns>
        /// <exception cref="System.ArgumentNullException">name</exception>
        /// <exception cref="ArgumentNullException">name</exception>
        IGroup CreateGroup(string name, string description);

        /// <summary>
        /// Creates the group.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <returns>IGroup.</returns>
        /// <exception cref="System.ArgumentNullException">group</exception>
        /// <exception cref="ArgumentNullException">group</exception>
        IGroup CreateGroup(IGroup group);
    }
}
