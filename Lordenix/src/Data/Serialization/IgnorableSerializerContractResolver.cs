/*
 * Provides a Json.NET contract resolver that hides chosen properties per declaring type and
 * normalizes property names. Ignore registers names for a type, IsIgnored checks that type and one
 * base type, and CreateProperty turns matches into properties that never serialize.
 * ResolvePropertyName maps ID to id and rewrites a trailing id to Id before camel-casing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lordenix.Helpers.Extentions;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Lordenix.Data.Serialization
{
	public class IgnorableSerializerContractResolver : DefaultContractResolver
	{
		protected readonly Dictionary<Type, HashSet<string>> Ignores;

		public IgnorableSerializerContractResolver()
		{
			this.Ignores = new Dictionary<Type, HashSet<string>>();
		}

		public void Ignore(Type type, params string[] propertyName)
		{
			// Names are compared ignoring case, and repeating a name has no effect.
			if (!Ignores.ContainsKey(type))
				Ignores[type] = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

			foreach (var prop in propertyName)
				Ignores[type].Add(prop);
		}

		/// <summary>
		/// Only one level of base type is checked, because the recursive call passes false, so
		/// rules on a grandparent type are not seen. A type registered with an empty name list
		/// hides all of its properties.
		/// </summary>
		public bool IsIgnored(Type type, string propertyName, bool checkBaseType = true)
		{
			if (type == null) return false;

			if (!Ignores.ContainsKey(type))
				return checkBaseType ? IsIgnored(type.BaseType, propertyName, false) : false;

			if (Ignores[type].Count == 0)
				return true;

			return Ignores[type].Contains(propertyName);
		}

		protected override JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
		{
			var property = base.CreateProperty(member, memberSerialization);

			if (IsIgnored(property.DeclaringType, property.PropertyName)) property.ShouldSerialize = instance => { return false; };

			return property;
		}

		protected override string ResolvePropertyName(string propertyName)
		{
			// "ID" becomes "id". "CustomerID" becomes "CustomerId" before ToCamelCase. "OrderGuid"
			// keeps its ending. A name of three letters or fewer, such as "Pid", is passed to
			// ToCamelCase unchanged.
			if (string.Compare(propertyName, "ID", true) == 0) return "id";

			if (propertyName.Length > 3 && propertyName.EndsWith("id", StringComparison.InvariantCultureIgnoreCase) && !propertyName.ToLower().EndsWith("guid"))
				propertyName = propertyName.Substring(0, propertyName.Length - 2) + "Id";

			return propertyName.ToCamelCase();
		}
	}
}
