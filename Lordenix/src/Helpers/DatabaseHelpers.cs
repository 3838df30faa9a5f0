/*
 * Small helpers for building SQL text: escaping quotes for string literals and mapping SQL Server
 * column type names to .NET types.
 */
using System;
using System.Text.RegularExpressions;

namespace Lordenix.Helpers
{
    public static class DatabaseHelpers
    {
        public static string SafeString(string input)
        {
            // Doubles each single quote so the value can sit inside a '...' literal, e.g. O'Brien
            // becomes O''Brien; a null input throws.
            return Regex.Replace(input, "'", "''");
        }

        public static Type StringToNetType(string dbType)
        {
            Type netType = null;
            // Matching ignores case, so "NVARCHAR" maps to string; any other name, including one
            // with a length such as "varchar(50)", returns null.
            switch (dbType.ToLower())
            {
                case "bigint":
                    netType = typeof(long);
                    break;
                case "decimal":
                    netType = typeof(decimal);
                    break;
                case "int":
                    netType = typeof(int);
                    break;
                case "smallint":
                    netType = typeof(short);
                    break;
                case "uniqueidentifier":
                    netType = typeof(Guid);
                    break;
                case "datetime":
                    netType = typeof(DateTime);
                    break;
                case "tinyint":
                    netType = typeof(byte);
                    break;
                case "image":
                    netType = typeof(byte[]);
                    break;
                case "bit":
                    netType = typeof(bool);
                    break;
                case "varchar":
                case "nvarchar":
                    netType = typeof(string);
                    break;
            }

            return netType;
        }
    }
}
