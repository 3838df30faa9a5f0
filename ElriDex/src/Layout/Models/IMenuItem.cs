using ElriDex.Layout.Enums;
using ElriDex.UserModule.Models;
using System;
using System.Collections.Generic;

namespace ElriDex.Layout.Models
{
    /// <summary>
    /// One node of the menu tree. Items are linked by ParentId, ordered by Index and nested through
    /// Children.
    /// </summary>
    public interface IMenuItem
    {
        long ID { get; }
        string Name { get; }
        string Icon { get; }
        string Controller { get; }
        string Action { get; }
        Guid UniqueId { get; }
        long ParentId { get; }
        long Index { get; }
        /// <summary>
        /// Children is settable so the tree can be built after the flat items are loaded.
        /// </summary>
        IEnumerable<IMenuItem> Children { get; set; }
        MenuItemStatus Status { get; set; }
        bool IsVisible { get; set; }
        /// <summary>
        /// Read-only here; HasPermission is where access is actually decided for a given user.
        /// </summary>
        PermissionCheckType PermissionCheckType { get; }

        /// <summary>
        /// Return wether the user has permission to this item
        /// </summary>
        /// <param name="user">The user to check the permission for</param>
        bool HasPermission(IUser user);
    }
}
