/*
 * Equality comparer for strings that ignores case unless checkCase is true, using the current
 * culture for both comparison and hash codes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Lordenix.Helpers {
    public class StringCompare : IEqualityComparer<string> {
        private readonly bool _checkCase;

        public StringCompare(bool checkCase = false) {
            _checkCase = checkCase;
        }

        public bool Equals(string x, string y) {
            // Null, empty or whitespace-only strings never count as equal, not even to each other.
            if (string.IsNullOrWhiteSpace(x) || string.IsNullOrWhiteSpace(y))
            {
                return false;
            }

            return string.Compare(x, y, !_checkCase) == 0;
        }

        [ExcludeFromCodeCoverage]
        public int GetHashCode(string obj) {
            return (_checkCase ? StringComparer.CurrentCulture : StringComparer.CurrentCultureIgnoreCase).GetHashCode(obj);
        }
    }
}
