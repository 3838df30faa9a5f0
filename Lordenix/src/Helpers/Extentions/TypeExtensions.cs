/*
 * Reflection helpers for enum and collection types.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lordenix.Helpers.Extentions
{
    public static class TypeExtensions
    {
        /// <summary>
        /// Maps each enum name to its value cast to T, so T must be the enum itself or its
        /// underlying type. Names are unique, so aliased values give two keys with the same value.
        /// </summary>
        public static Dictionary<string, T> EnumToDictionary<T>(this Type enumType)
        {
            if (!enumType.IsEnum)
            {
                throw new ArgumentException("enumType is not an enum.");
            }

            return (from name in Enum.GetNames(enumType)
                    select new { Name = name, Value = (T)Enum.Parse(enumType, name) }).ToDictionary(o => o.Name, o => o.Value);
        }

        public static Dictionary<string, int> EnumToDictionary(this Type enumType)
        {
            return enumType.EnumToDictionary<int>();
        }

        public static bool ImplementsIEnumerable(this Type type)
        {
            // The type itself is checked too, so typeof(IEnumerable<int>) counts. String is
            // excluded although it implements IEnumerable<char>.
            return type != typeof(string) && type.GetInterfaces().Concat(new[] { type }).Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
        }

        public static bool IsNullableEnum(this Type type)
        {
            // Only Nullable<TEnum> qualifies: typeof(DayOfWeek?) gives true and plain
            // typeof(DayOfWeek) gives false.
            Type underlyingType = Nullable.GetUnderlyingType(type);

            return underlyingType != null && underlyingType.IsEnum;
        }
    }
}
