/*
 * Doubles every single quote so the text can sit inside a single-quoted SQL literal; for example
 * O'Neil becomes O''Neil.
 */
using System;
using System.Text.RegularExpressions;

namespace Evoflow
{
    public static class Extensions
    {
        public static string SafeString(string stringIn)
        {
            stringIn = Regex.Replace(stringIn, "'", "''");
            return stringIn;
        }
    }
}
