using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using EvolutionLibrary.Contracts.Models;
using EvolutionLibrary.Contracts.Models.UserDefinedField;

namespace EvolutionLibrary.Contracts.Extensions
{
	/// <summary>
	/// Fills models from query results: each writable property takes the column of the same name
	/// (case-insensitive); DBNull and missing columns leave the property at its default.
	/// </summary>
	public static class DataTableExtensions
	{
		public static IEnumerable<T> MapTo<T>(this DataTable table) where T : new()
		{
			return table.Rows.Cast<DataRow>().Select(row => row.MapTo<T>()).ToList();
		}

		public static T MapTo<T>(this DataRow row) where T : new()
		{
			var model = new T();
			foreach (var property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!property.CanWrite || property.GetIndexParameters().Length > 0 || !row.Table.Columns.Contains(property.Name))
				{
					continue;
				}
				var value = row[property.Name];
				if (value == DBNull.Value)
				{
					continue;
				}
				property.SetValue(model, ConvertValue(value, property.PropertyType));
			}

			// Models with user defined fields also take the UDF columns of their table.
			if (model is BaseEvolutionModel baseModel && model is IEvolutionUserDefinedFieldModel udfModel)
			{
				baseModel.LoadUdfsFromDataRow(udfModel, row);
			}
			return model;
		}

		private static object ConvertValue(object value, Type targetType)
		{
			var type = Nullable.GetUnderlyingType(targetType) ?? targetType;
			if (type.IsInstanceOfType(value))
			{
				return value;
			}
			if (type.IsEnum)
			{
				return value is string text
					? Enum.Parse(type, text, true)
					: Enum.ToObject(type, Convert.ToInt64(value));
			}
			if (type == typeof(Guid))
			{
				return Guid.Parse(value.ToString());
			}
			if (type == typeof(string))
			{
				return value.ToString();
			}
			return Convert.ChangeType(value, type);
		}
	}
}
