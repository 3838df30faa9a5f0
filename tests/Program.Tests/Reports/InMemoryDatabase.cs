/*
 * Backs a LordenixCore with a Moq mock of IDatabaseObject whose query and execution methods are
 * routed into per-table lists of rows. The Create*Query setups only build TableQuery objects
 * holding kind, table, column values and where values. FillTable and Run on such a query then
 * apply it to the rows. FillTable and Run on SQL text are logged in RawQueries instead. Seeded
 * rows from Add and inserted rows draw IDs from one counter, and table and column names compare
 * ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lordenix;
using Lordenix.Data.Databases;
using Lordenix.Data.Databases.LordenixDataProtocol;
using Moq;

namespace Program.Tests.Reports
{
    /// <summary>
    /// Test double for the program's database: keeps the rows that data-aware objects select,
    /// insert, update and delete in memory, so models, services and controllers run without SQL
    /// Server. Raw SQL texts are recorded and answered with an empty table.
    /// </summary>
    public class InMemoryDatabase
    {
        /// <summary>
        /// Carries what Execute needs; the base Query text is only a readable label such as
        /// "select" followed by the table name.
        /// </summary>
        private class TableQuery : ConstructedQuery
        {
            public string Kind;
            public string Table;
            public Dictionary<string, object> Columns = new Dictionary<string, object>();
            public Dictionary<string, object> Where = new Dictionary<string, object>();
        }

        private readonly Dictionary<string, List<Dictionary<string, object>>> tables =
            new Dictionary<string, List<Dictionary<string, object>>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Shared by Add and inserts: after two Adds without an ID, the next insert gets ID 3.
        /// </summary>
        private long nextId = 1;

        /// <summary>
        /// DefaultValue.Mock makes members not set up below return mocks instead of null.
        /// </summary>
        public Mock<IDatabaseObject> Mock { get; } = new Mock<IDatabaseObject> { DefaultValue = DefaultValue.Mock };
        public List<KeyValuePair<string, Dictionary<string, object>>> RawQueries { get; } = new List<KeyValuePair<string, Dictionary<string, object>>>();
        public LordenixCore Core { get; }

        public InMemoryDatabase()
        {
            var connection = new Mock<IDatabaseConnection>();
            connection.SetupProperty(c => c.Server, "memory");
            // A GUID-based name gives each instance a distinct Database value.
            connection.SetupProperty(c => c.Database, "db" + Guid.NewGuid().ToString("N"));
            Mock.Setup(d => d.Connection).Returns(connection.Object);

            // The select-list argument of the overloads is ignored; every column of each matching
            // row is returned.
            Mock.Setup(d => d.CreateSelectQuery(It.IsAny<string>())).Returns((string t) => Query("select", t, null, null));
            Mock.Setup(d => d.CreateSelectQuery(It.IsAny<string>(), It.IsAny<string>())).Returns((string s, string t) => Query("select", t, null, null));
            Mock.Setup(d => d.CreateSelectQuery(It.IsAny<string>(), It.IsAny<Dictionary<string, object>>())).Returns((string t, Dictionary<string, object> w) => Query("select", t, null, w));
            Mock.Setup(d => d.CreateSelectQuery(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<Dictionary<string, object>>())).Returns((string s, string t, Dictionary<string, object> w) => Query("select", t, null, w));
            // The trailing string sequence is ignored; Execute gives the new row its own ID.
            Mock.Setup(d => d.CreateInsertQuery(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<Dictionary<string, object>>(), It.IsAny<IEnumerable<string>>())).Returns((string s, string t, Dictionary<string, object> c, IEnumerable<string> o) => Query("insert", t, c, null));
            Mock.Setup(d => d.CreateUpdateQuery(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<Dictionary<string, object>>(), It.IsAny<Dictionary<string, object>>())).Returns((string s, string t, Dictionary<string, object> c, Dictionary<string, object> w) => Query("update", t, c, w));
            Mock.Setup(d => d.CreateDeletionQuery(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<Dictionary<string, object>>())).Returns((string s, string t, Dictionary<string, object> w) => Query("delete", t, null, w));

            // The cast holds for queries built by the setups above; any other ConstructedQuery
            // throws InvalidCastException.
            Mock.Setup(d => d.FillTable(It.IsAny<ConstructedQuery>())).Returns((ConstructedQuery q) => Execute((TableQuery)q));
            Mock.Setup(d => d.Run(It.IsAny<ConstructedQuery>())).Callback((ConstructedQuery q) => Execute((TableQuery)q));
            Mock.Setup(d => d.FillTable(It.IsAny<string>())).Returns((string sql) => Raw(sql, null));
            Mock.Setup(d => d.FillTable(It.IsAny<string>(), It.IsAny<Dictionary<string, object>>())).Returns((string sql, Dictionary<string, object> data) => Raw(sql, data));
            Mock.Setup(d => d.Run(It.IsAny<string>())).Callback((string sql) => Raw(sql, null));
            Mock.Setup(d => d.Run(It.IsAny<string>(), It.IsAny<Dictionary<string, object>>())).Callback((string sql, Dictionary<string, object> data) => Raw(sql, data));

            // Core's Database is the mock, and the mock's Core points back to it, so code starting
            // from either reaches the same pair.
            Core = new LordenixCore("") { Database = Mock.Object };
            Mock.Setup(d => d.Core).Returns(Core);
        }

        /// <summary>
        /// Stores a row as the table's data-aware objects would read it back; returns its ID.
        /// </summary>
        public long Add(string table, object values)
        {
            // Each public property of the given object becomes a column, for example new { Name =
            // "Finance" } gives a Name entry.
            var row = values.GetType().GetProperties().ToDictionary(p => p.Name, p => p.GetValue(values), StringComparer.OrdinalIgnoreCase);
            // A given ID is kept and does not advance the counter.
            if (!row.ContainsKey("ID"))
            {
                row["ID"] = nextId++;
            }
            Rows(table).Add(row);
            // Convert accepts an ID given as int as well as long.
            return Convert.ToInt64(row["ID"]);
        }

        public List<Dictionary<string, object>> Rows(string table)
        {
            List<Dictionary<string, object>> rows;
            // An unknown table is created empty on first access, so callers always get a list they
            // can add to.
            if (!tables.TryGetValue(table, out rows))
            {
                rows = new List<Dictionary<string, object>>();
                tables[table] = rows;
            }
            return rows;
        }

        private static ConstructedQuery Query(string kind, string table, Dictionary<string, object> columns, Dictionary<string, object> where)
        {
            var query = new TableQuery { Kind = kind, Table = table, Query = kind + " " + table };
            // The columns and where values are copied, so later changes to the caller's
            // dictionaries do not alter the query.
            foreach (var c in columns ?? new Dictionary<string, object>()) query.Columns[c.Key] = c.Value;
            foreach (var w in where ?? new Dictionary<string, object>()) query.Where[w.Key] = w.Value;
            return query;
        }

        private bool Matches(Dictionary<string, object> row, Dictionary<string, object> where)
        {
            // All is true for an empty where, so a query without conditions matches every row.
            return where.All(w =>
            {
                object value;
                // A missing or null column matches only a null condition.
                if (!row.TryGetValue(w.Key, out value) || value == null) return w.Value == null;
                if (w.Value == null) return false;
                // Booleans compare after conversion, so a stored false matches a condition of
                // false or 0.
                if (value is bool || w.Value is bool) return Convert.ToBoolean(value) == Convert.ToBoolean(w.Value);
                // Enums and integers compare as longs, so a stored 1L matches an int 1 or an enum
                // value of 1.
                if (value is Enum || w.Value is Enum || value is long || value is int) return Convert.ToInt64(value) == Convert.ToInt64(w.Value);
                // Anything else compares as text ignoring case, so "Finance" matches "finance".
                return string.Equals(Convert.ToString(value), Convert.ToString(w.Value), StringComparison.OrdinalIgnoreCase);
            });
        }

        private DataTable Execute(TableQuery query)
        {
            var rows = Rows(query.Table);
            switch (query.Kind)
            {
                case "insert":
                    // Any ID among the inserted columns is replaced by the next counter value; the
                    // result is a one-row table holding that ID.
                    var inserted = new Dictionary<string, object>(query.Columns, StringComparer.OrdinalIgnoreCase) { ["ID"] = nextId++ };
                    rows.Add(inserted);
                    return ToTable(new[] { new Dictionary<string, object> { { "ID", inserted["ID"] } } });
                case "update":
                    // Every matching row is changed; an empty where changes all rows of the table.
                    foreach (var row in rows.Where(r => Matches(r, query.Where)))
                        foreach (var c in query.Columns) row[c.Key] = c.Value;
                    return new DataTable();
                case "delete":
                    // An empty where removes all rows of the table.
                    rows.RemoveAll(r => Matches(r, query.Where));
                    return new DataTable();
                default:
                    // Covers select and any other kind.
                    return ToTable(rows.Where(r => Matches(r, query.Where)));
            }
        }

        private DataTable Raw(string sql, Dictionary<string, object> data)
        {
            RawQueries.Add(new KeyValuePair<string, Dictionary<string, object>>(sql, data));
            // The answer has no columns and no rows.
            return new DataTable();
        }

        private static DataTable ToTable(IEnumerable<Dictionary<string, object>> rows)
        {
            var table = new DataTable();
            foreach (var row in rows)
            {
                // Columns are added as new keys appear, so rows with different keys share one
                // table and earlier rows read DBNull for later columns.
                foreach (var column in row.Keys.Where(k => !table.Columns.Contains(k)))
                {
                    // The column type comes from the first non-skipped value: enums become long,
                    // and a null gives object.
                    var type = row[column] is Enum ? typeof(long) : row[column]?.GetType() ?? typeof(object);
                    table.Columns.Add(column, type);
                }
                var dataRow = table.NewRow();
                // Null is stored as DBNull and an enum as its long value, matching the column
                // types chosen above.
                foreach (var value in row) dataRow[value.Key] = value.Value == null ? DBNull.Value : value.Value is Enum ? Convert.ToInt64(value.Value) : value.Value;
                table.Rows.Add(dataRow);
            }
            return table;
        }
    }
}
