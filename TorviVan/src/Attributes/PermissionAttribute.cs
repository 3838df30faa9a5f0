/*
 * Declares two attributes: HasURLTokenAttribute makes JwtAuthenticationFilter read the token from
 * the jwttoken query parameter, and PermissionAttribute carries a permission's group, name and
 * descriptions.
 */
using System;

namespace TorviVan.Attributes
{
    public class HasURLTokenAttribute : Attribute
    {
    }

    public class PermissionAttribute : Attribute
    {
        public string Group { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string LongDescription { get; set; }

        public PermissionAttribute(string group, string name, string description, string longDescription)
        {
            Group = group;
            Name = name;
            Description = description;
            LongDescription = longDescription;
        }
    }
}
