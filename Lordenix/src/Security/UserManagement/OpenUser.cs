/*
 * Models a user who passes every permission check, whatever IsSuperAdmin or any other property
 * holds.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Lordenix.Security.UserManagement
{

    [ExcludeFromCodeCoverage]
    public class OpenUser : IUser
    {
        public long ID { get; set; }
        public string DisplayName { get; set; }
        public long EvolutionUserId { get; set; }
        public bool IsSuperAdmin { get; set; }

        public bool HasPermission(Guid permissionKey)
        {
            // Returns true without looking at permissionKey.
            return true;
        }
    }
}
