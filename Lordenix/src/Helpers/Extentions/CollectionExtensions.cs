using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Lordenix.Helpers.Extentions
{
    public static class CollectionExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }

        /// <summary>
        /// The first item for each key, in source order.
        /// </summary>
        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            var seen = new HashSet<TKey>();
            foreach (T item in source)
            {
                if (seen.Add(keySelector(item)))
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Adds every entry of items; a key already present is overwritten.
        /// </summary>
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> target, IDictionary<TKey, TValue> items)
        {
            if (items == null) return;

            foreach (KeyValuePair<TKey, TValue> item in items)
            {
                target[item.Key] = item.Value;
            }
        }

        /// <summary>
        /// The value under key converted to T, or defaultValue when the key is absent.
        /// </summary>
        public static T GetOrDefault<T>(this NameValueCollection collection, string key, T defaultValue)
        {
            string value = collection[key];
            if (value == null)
            {
                return defaultValue;
            }

            Type targetType = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (targetType.IsEnum)
            {
                return (T)Enum.Parse(targetType, value, true);
            }

            return (T)Convert.ChangeType(value, targetType, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// One entry per key; a key given more than once keeps its values joined by commas.
        /// </summary>
        public static IDictionary<string, string> ToDictionary(this NameValueCollection collection)
        {
            return collection.AllKeys
                .Where(key => key != null)
                .ToDictionary(key => key, key => collection[key]);
        }

        /// <summary>
        /// Reads the stream from its current position to the end.
        /// </summary>
        public static byte[] ToByteArray(this Stream stream)
        {
            if (stream is MemoryStream memory && memory.Position == 0)
            {
                return memory.ToArray();
            }

            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }
    }
}
