/*
 * Wraps a failed database call; the shorter constructors chain to the full one, which stores the
 * connection and query and keeps a text form of the parameter values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lordenix.Data.Databases
{
    /// <summary>
    /// A failed database call: carries the connection, the query and, in Data["Values"], its
    /// parameter values as text.
    /// </summary>
    [Serializable]
    public class LordenixDatabaseException : CoreException
    {
        /// <summary>
        /// DbConnection and Query stay null with this constructor.
        /// </summary>
        public LordenixDatabaseException(string message) : base(message)
        {
        }

        public LordenixDatabaseException(IDatabaseConnection connection, Exception inner, string message)
            : this(connection, inner, message, null, null)
        {
        }

        /// <summary>
        /// Values pass as null here, so Data gets no Values entry.
        /// </summary>
        public LordenixDatabaseException(IDatabaseConnection connection, Exception inner, string message, string query)
            : this(connection, inner, message, query, null)
        {
        }

        public LordenixDatabaseException(IDatabaseConnection connection, Exception inner, string message, string query, Dictionary<string, object> values)
            : base(message, inner)
        {
            DbConnection = connection;
            Query = query;

            if (values != null)
            {
                // One line per parameter, with a null value written as NULL: @Id = 5 and @Name =
                // null give "@Id = 5" and "@Name = NULL" on separate lines.
                Data["Values"] = string.Join(Environment.NewLine, values.Select(v => v.Key + " = " + (v.Value ?? "NULL")));
            }
        }

        public IDatabaseConnection DbConnection { get; }

        public string Query { get; }
    }
}
