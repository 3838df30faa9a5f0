/*
 * Finds the types to expose in the queryable model: every type that GetTypesImplementingInterface
 * reports for IDataAwareObject, minus the base class, the interface itself and AutoNumberingModel.
 * GetDatabaseProperties lists public instance properties that lack IgnorePropertyAttribute.
 */
using Lordenix.DataAwareObject;
using Lordenix.DataAwareObject.AutoNumbering;
using Lordenix.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;

namespace Lordenix.Data.Queryable
{
	public class EdmModelHelper
	{
		private readonly Type[] ExcludedTypes = new Type[] { typeof(DataAwareObject.DataAwareObject), typeof(IDataAwareObject), typeof(AutoNumberingModel) };

		public IEnumerable<Type> GetExposedTypes()
		{
			return typeof(IDataAwareObject).GetTypesImplementingInterface().Where(a => !ExcludedTypes.Contains(a));
		}

		[ExcludeFromCodeCoverage]
		private IEnumerable<PropertyInfo> GetDatabaseProperties(Type type)
		{
			return type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetCustomAttribute(typeof(IgnorePropertyAttribute)) == null);
		}
	}
}
