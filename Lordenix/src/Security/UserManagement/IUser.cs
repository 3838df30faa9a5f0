using System;

namespace Lordenix.Security.UserManagement
{
    /// <summary>
    /// The logged in user as the core sees it.
    /// </summary>
    public interface IUser
    {
        long ID { get; }
        string DisplayName { get; }
        long EvolutionUserId { get; }
        bool IsSuperAdmin { get; }

        bool HasPermission(Guid permissionKey);
    }
}
