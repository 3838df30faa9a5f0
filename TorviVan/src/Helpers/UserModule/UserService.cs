/*
 * Resolves users by ID, by EvolutionUserId, or all at once, each through Find, which builds a User
 * on the core CoreFetcher returns at that moment and asks it for the UM_User rows that match the
 * given column conditions. Every other IUserService member throws the NotSupportedException that
 * NotServed builds.
 */
using ElriDex.UserModule.Models;
using ElriDex.UserModule.Services;
using Lordenix.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using TorviVan.Models.UserModule;

namespace TorviVan.Helpers.UserModule
{
    /// <summary>
    /// Looks users up in UM_User on the request's core (ModelCoreProviderHelper.CoreFetcher, which
    /// the JWT filter points at the core of the token's database). Only the lookups the program
    /// calls are served; creating and editing users is the user module's work.
    /// </summary>
    [Export(typeof(IUserService))]
    public class UserService : IUserService
    {
        /// <summary>
        /// Null when no user has the ID.
        /// </summary>
        public IUser GetById(long userId)
        {
            return Find(new Dictionary<string, object>() { { "ID", userId } }).FirstOrDefault();
        }

        public IUser GetByEvolutionUserId(long evolutionUserId)
        {
            // If several rows share the EvolutionUserId, the first that GetList yields is
            // returned; none gives null.
            return Find(new Dictionary<string, object>() { { "EvolutionUserId", evolutionUserId } }).FirstOrDefault();
        }

        public IEnumerable<IUser> GetAll()
        {
            // Find is handed null conditions here rather than an empty dictionary.
            return Find(null);
        }

        private IEnumerable<IUser> Find(Dictionary<string, object> conditions)
        {
            // The User built here only runs the query and is not handed out. The service keeps no
            // field, so the core is fetched again on each lookup, and every lookup runs against
            // whichever core CoreFetcher gives at that moment.
            return new User(ModelCoreProviderHelper.CoreFetcher()).GetList<User>(conditions);
        }

        /// <summary>
        /// From here on, each member throws when it is called, not when the service is created or
        /// exported.
        /// </summary>
        public void Create(IUser user) => throw NotServed();
        public IUser CreateUser(string email, string username, bool isActive, string userType = "User") => throw NotServed();
        public IUser Update(long id, IUser user) => throw NotServed();
        public bool IsUsernameUnique(long id, string username) => throw NotServed();
        public IUser GetByUsername(string username) => throw NotServed();
        public IUser GetByEmail(string email) => throw NotServed();
        public IUserGroup AddUserToGroup(long userId, long groupId) => throw NotServed();
        public void Delete(long id) => throw NotServed();
        public IEnumerable<IGroup> GetUserGroups(long userId) => throw NotServed();
        public void MapLdapUser(long userId, Guid ldapUserId) => throw NotServed();
        public IEnumerable<IUserType> GetUserTypes() => throw NotServed();
        public IUserType GetUserType(long id) => throw NotServed();
        public IEnumerable<Guid> GetMappedLdapIDs() => throw NotServed();
        public void SetUserSetting(IUser user, string settingName, string value) => throw NotServed();
        public void SetUserSetting(long userId, string settingName, string value) => throw NotServed();

        private static NotSupportedException NotServed()
        {
            return new NotSupportedException("Nothing in the program calls this; managing users is the user module's work.");
        }
    }
}
