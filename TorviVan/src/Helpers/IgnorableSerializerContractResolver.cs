/*
 * A Json.NET contract resolver that hides chosen properties per declaring type and rewrites
 * property names. Callers register types and property names through Ignore before serializing.
 * CreateProperty then asks IsIgnored about each property's declaring type and that type's direct
 * base, and stops matches from being written. ResolvePropertyName normalizes names ending in an id
 * suffix before camel-casing them.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Extentions;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;

namespace TorviVan.Helpers
{
    public class IgnorableSerializerContractResolver : DefaultContractResolver
    {
        /// <summary>
        /// Maps a type to the property names hidden for it; an empty set means every property
        /// declared on that type is hidden.
        /// </summary>
        protected readonly Dictionary<Type, HashSet<string>> Ignores;

        public IgnorableSerializerContractResolver()
        {
            this.Ignores = new Dictionary<Type, HashSet<string>>();
        }

        /// <summary>
        /// Explicitly ignore the given property(s) for the given type
        /// </summary>
        /// <param name="type"></param>
        /// <param name="propertyName"></param>
        public void Ignore(Type type, params string[] propertyName)
        {
            // start bucket if DNE
            if (!Ignores.ContainsKey(type))
            {
                // Names are matched case-insensitively, so registering "password" also hides
                // "Password".
                Ignores[type] = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
            }
            foreach (string prop in propertyName)
            {
                Ignores[type].Add(prop);
            }
        }

        public bool IsIgnored(Type type, string propertyName)
        {
            if (type == null)
            {
                return false;
            }
            if (!Ignores.ContainsKey(type))
            {
                return false;
            }

            // An empty bucket, created by calling Ignore with no names, hides all properties of
            // the type.
            if (Ignores[type].Count == 0)
            {
                return true;
            }
            return Ignores[type].Contains(propertyName);
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);

            // Only one level of inheritance is checked: a property declared on a class whose
            // direct base is registered is hidden, but one declared two levels below is not.
            if (IsIgnored(property.DeclaringType, property.PropertyName) ||
            IsIgnored(property.DeclaringType.BaseType, property.PropertyName))
            {
                // The property stays in the contract, but ShouldSerialize returning false keeps it
                // out of the output.
                property.ShouldSerialize = instance =>
                {
                    return false;
                };
            }

            return property;
        }

        protected override string ResolvePropertyName(string propertyName)
        {
            if (string.Compare(propertyName, "ID", true) == 0)
            {
                return "id";
            }
            // Example: "UserID" becomes "UserId" before camel-casing, "RowGuid" is left alone, and
            // "Pid" (three characters) is not touched by this step.
            if (propertyName.Length > 3 &&
                propertyName.EndsWith("id", StringComparison.InvariantCultureIgnoreCase) &&
                !propertyName.ToLower().EndsWith("guid"))
            {
                propertyName = propertyName.Substring(0, propertyName.Length - 2) + "Id";
            }

            return propertyName.ToCamelCase();

        }
    }
}
