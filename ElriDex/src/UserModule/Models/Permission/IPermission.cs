using System;
using System.Collections.Generic;

namespace ElriDex.UserModule.Models.Permission
{
    /// <summary>
    /// Key is created with the permission and never changes. DependentPermissions lists other
    /// permissions by string.
    /// </summary>
    public interface IPermission
    {
        /// <summary>
        /// Gets the key, generated on creation.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        Guid Key { get; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>
        /// The code.
        /// </value>
        string Code { get; set; }

        /// <summary>
        /// Gets or sets the dependent permissions.
        /// </summary>
        /// <value>
        /// The dependent permissions.
        /// </value>
        IEnumerable<string> DependentPermissions { get; set; }
    }
}
