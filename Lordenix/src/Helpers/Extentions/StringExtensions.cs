using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Serialization;

namespace Lordenix.Helpers.Extentions
{
    public static class StringExtensions
    {
        private static readonly CamelCaseNamingStrategy camelCase = new CamelCaseNamingStrategy();

        /// <summary>
        /// "CustomerName" becomes "customerName"; a leading run of capitals is lowered as a whole,
        /// so "ID" becomes "id".
        /// </summary>
        public static string ToCamelCase(this string text)
        {
            return camelCase.GetPropertyName(text, false);
        }

        /// <summary>
        /// Column name as it is written in JSON: "ID" becomes "id", a name over three characters
        /// ending in "id" ends in "Id", then camel case, so "CustomerID" becomes "customerId".
        /// </summary>
        public static string ToJsonFormat(this string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            if (string.Compare(text, "ID", true) == 0) return "id";

            if (text.Length > 3 && text.EndsWith("id", StringComparison.InvariantCultureIgnoreCase) && !text.ToLower().EndsWith("guid"))
                text = text.Substring(0, text.Length - 2) + "Id";

            return text.ToCamelCase();
        }

        /// <summary>
        /// Splits a member name into words: "FirstName" becomes "First name"; words written in
        /// capitals keep them, so "CustomerID" becomes "Customer ID".
        /// </summary>
        public static string ToSentenceCase(this string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return text;

            var words = Regex.Matches(text, "[A-Z]{2,}(?![a-z])|[A-Z]?[a-z]+|[A-Z]|[0-9]+")
                .Cast<Match>()
                .Select(m => m.Value)
                .ToList();

            if (words.Count == 0) return text;

            for (int i = 1; i < words.Count; i++)
            {
                if (words[i].Length > 1 && words[i].Substring(1).All(char.IsLower))
                {
                    words[i] = words[i].ToLower(CultureInfo.InvariantCulture);
                }
            }

            words[0] = char.ToUpper(words[0][0], CultureInfo.InvariantCulture) + words[0].Substring(1);
            return string.Join(" ", words);
        }

        /// <summary>
        /// "a, b,,c" gives "a", "b", "c": entries are trimmed and empty entries dropped; null gives
        /// no entries.
        /// </summary>
        public static IEnumerable<string> CsvToEnumerable(this string csv)
        {
            if (string.IsNullOrWhiteSpace(csv)) return Enumerable.Empty<string>();

            return csv.Split(',')
                .Select(s => s.Trim())
                .Where(s => s.Length > 0)
                .ToList();
        }

        /// <summary>
        /// Hex bytes separated by blanks, "41 43 53 44", to their byte values.
        /// </summary>
        public static byte[] BytesStringToByteArray(this string bytes)
        {
            return bytes.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(b => byte.Parse(b, NumberStyles.HexNumber, CultureInfo.InvariantCulture))
                .ToArray();
        }

        public static string Join(this IEnumerable<string> values, string separator)
        {
            return string.Join(separator, values);
        }
    }
}
