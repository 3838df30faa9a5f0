/*
 * Returns the given value unchanged, whatever the key is; the Obsolete attribute flags each call
 * site.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Lordenix.Helpers.Translation
{
    [ExcludeFromCodeCoverage]
    public static class Translation
    {
        [Obsolete("Function is obsolete and only returns value")]
        public static string GetTranslationByKey(string key, string value)
        {
            return value;
        }
    }
}
