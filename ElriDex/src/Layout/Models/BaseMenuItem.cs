/*
 * Base for menu items, where subclasses must supply the name, icon, controller, action and unique
 * ID. ID, ParentId and Index default to 0, Status to Default and IsVisible to true. Children never
 * returns null.
 */
using ElriDex.Layout.Enums;
using ElriDex.UserModule.Models;
using System;
using System.Collections.Generic;

namespace ElriDex.Layout.Models
{
    public abstract class BaseMenuItem : IMenuItem
    {
        public abstract string Name { get; }
        public abstract string Icon { get; }
        public abstract string Controller { get; }
        public abstract string Action { get; }
        public virtual long ID { get { return 0; } }
        public virtual long ParentId { get { return 0; } }
        public virtual long Index { get { return 0; } }

        public virtual MenuItemStatus Status { get; set; } = MenuItemStatus.Default;
        public virtual bool IsVisible { get; set; } = true;
        public BaseMenuItem() { }

        private IEnumerable<IMenuItem> children;
        public IEnumerable<IMenuItem> Children
        {
            get
            {
                // Count walks the whole sequence. A null or an empty value is replaced by the
                // shared Enumerable.Empty instance, so callers can enumerate Children without a
                // null check.
                if (children == null || System.Linq.Enumerable.Count(children) == 0)
                {
                    children = System.Linq.Enumerable.Empty<IMenuItem>();
                }
                return children;
            }
            set { children = value; }
        }

        public abstract Guid UniqueId { get; }
        public virtual PermissionCheckType PermissionCheckType { get { return PermissionCheckType.Default; } }

        public virtual bool HasPermission(IUser user)
        {
            throw new NotImplementedException();
        }
    }
}
