/*
 * Reads DataRow columns as typed values: both FieldOrDefault overloads check the row and column,
 * then share ConvertValue, which turns null or DBNull into the default and converts everything
 * else.
 */
using System;
using System.Data;
using System.Globalization;

namespace Lordenix.Helpers.Extentions
{
    public static class DataRowExtensions
    {
        /// <summary>
        /// Reads a column as T; a missing column, DBNull or null gives defaultValue. Other values are
        /// converted to T (enums from their number or name, Guid from text).
        /// </summary>
        public static T FieldOrDefault<T>(this DataRow row, string columnName, T defaultValue = default(T))
        {
            // A null row or an absent column gives defaultValue instead of throwing.
            if (row == null || row.Table == null || !row.Table.Columns.Contains(columnName))
            {
                return defaultValue;
            }

            return ConvertValue(row[columnName], defaultValue);
        }

        /// <summary>
        /// Reads the column at columnIndex as T, see <see cref="FieldOrDefault{T}(DataRow, string, T)"/>.
        /// </summary>
        public static T FieldOrDefault<T>(this DataRow row, int columnIndex, T defaultValue = default(T))
        {
            if (row == null || row.Table == null || columnIndex < 0 || columnIndex >= row.Table.Columns.Count)
            {
                return defaultValue;
            }

            return ConvertValue(row[columnIndex], defaultValue);
        }

        private static T ConvertValue<T>(object value, T defaultValue)
        {
            if (value == null || value == DBNull.Value)
            {
                return defaultValue;
            }

            // A value already of type T, including an int read as int?, returns unchanged.
            if (value is T typed)
            {
                return typed;
            }

            // Nullable targets convert to their underlying type, so int? reads a decimal 5 as 5.
            Type targetType = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);

            if (targetType.IsEnum)
            {
                // Text parses by name case-insensitively, numbers by value: "active" or 1 both
                // give a member Active with value 1.
                return value is string name
                    ? (T)Enum.Parse(targetType, name, true)
                    : (T)Enum.ToObject(targetType, value);
            }

            if (targetType == typeof(Guid))
            {
                // A byte array must hold 16 bytes; any other value is parsed from its text.
                return (T)(object)(value is byte[] bytes ? new Guid(bytes) : Guid.Parse(value.ToString()));
            }

            // The offset follows the DateTime's Kind: zero for Utc, the local offset otherwise.
            if (targetType == typeof(DateTimeOffset) && value is DateTime dateTime)
            {
                return (T)(object)new DateTimeOffset(dateTime);
            }

            if (targetType == typeof(DateTime) && value is DateTimeOffset dateTimeOffset)
            {
                return (T)(object)dateTimeOffset.DateTime;
            }

            // Convert.ChangeType with invariant culture reads "1.5" as 1.5 whatever the thread
            // culture; a failed conversion throws.
            return (T)Convert.ChangeType(value, targetType, CultureInfo.InvariantCulture);
        }
    }
}
