/*
 * Turns a TableMapper into MSSQL DDL and runs it through an IDatabaseObject. Each CLR column type
 * maps to a builder that writes "[Name] type" followed by the key, uniqueness and identity clauses
 * from AppendRules. CreateTableExecution first checks that a non-dbo schema exists. It then builds
 * a CREATE TABLE script with default constraints and passes it to CheckAndCreateDatabaseTables.
 * When that returns false, it reads the table's existing columns and adds the missing ones in one
 * ALTER TABLE; existing columns are never altered or dropped.
 */
using System.Threading.Tasks;


using System;
using System.Data;
using System.Linq;

using Lordenix.Data.Databases.DatabaseCreation;
using Lordenix.Helpers.Extentions;

namespace Lordenix.Data.Databases.MSSQL
{
    internal class TableCreator
    {
        #region Constructor

        /// <summary>
        /// The type map must exist before any builder is looked up, so the constructor fills it.
        /// </summary>
        public TableCreator()
        {
            this.BuildMappings();
        }

        #endregion

        #region Mappings

        /// <summary>
        /// Unicode columns use NVarChar, keeping sizes below 4000 and writing MAX otherwise;
        /// non-Unicode columns use VarChar with a limit of 8000. Size 0 means MAX. Example: Size
        /// 255 non-Unicode gives "[Name] VarChar(255) ", and Size 4000 Unicode gives NVarChar(MAX).
        /// </summary>
        private string BuildVarchar(ColumnMapper column)
        {
            var varchar = new System.Text.StringBuilder();

            varchar.AppendFormat(!column.Rules.IsUnicode ? "[{0}] VarChar({1}) " : "[{0}] NVarChar({1}) ", column.Name,

                column.Rules.IsUnicode
                    ? (column.Rules.Size) != 0
                        ? column.Rules.Size < 4000 ? column.Rules.Size.ToString() : "MAX"
                        : "MAX"
                    : column.Rules.Size != 0 ? column.Rules.Size < 8000 ? column.Rules.Size.ToString() : "MAX" : "MAX");

            varchar.Append(this.AppendRules(column));

            return varchar.ToString();
        }


        /// <summary>
        /// Follows the non-Unicode text rule: a non-zero size below 8000 is kept, while 0 or 8000
        /// and above become MAX.
        /// </summary>
        private string BuildBlob(ColumnMapper column)
        {
            var varchar = new System.Text.StringBuilder();

            varchar.AppendFormat("[{0}] varbinary({1}) ", column.Name,

                column.Rules.Size != 0 ? column.Rules.Size < 8000 ? column.Rules.Size.ToString() : "MAX" : "MAX");

            varchar.Append(this.AppendRules(column));

            return varchar.ToString();
        }

        private string BuildGuid(ColumnMapper column)
        {
            var varchar = new System.Text.StringBuilder();

            varchar.AppendFormat("[{0}] [uniqueidentifier] ", column.Name);
            varchar.Append(this.AppendRules(column));

            return varchar.ToString();
        }

        private string BuildIntColumn(ColumnMapper column)
        {
            var varchar = new System.Text.StringBuilder();

            varchar.AppendFormat("[{0}] int ", column.Name);
            varchar.Append(this.AppendRules(column));

            return varchar.ToString();
        }

        private string BuildBigIntColumn(ColumnMapper column)
        {
            var varchar = new System.Text.StringBuilder();

            varchar.AppendFormat("[{0}] bigint ", column.Name);
            varchar.Append(this.AppendRules(column));

            return varchar.ToString();
        }

        private string BuildDateTime(ColumnMapper column)
        {
            var varchar = new System.Text.StringBuilder();

            varchar.AppendFormat("[{0}] datetime ", column.Name);
            varchar.Append(this.AppendRules(column));

            return varchar.ToString();
        }

        private string BuildDateTimeOffset(ColumnMapper column)
        {
            var varchar = new System.Text.StringBuilder();

            varchar.AppendFormat("[{0}] datetimeoffset(7) ", column.Name);
            varchar.Append(this.AppendRules(column));

            return varchar.ToString();
        }


        /// <summary>
        /// No trailing space is written after Xml because AppendRules output starts with a space.
        /// </summary>
        private string BuildXml(ColumnMapper column)
        {
            var varchar = new System.Text.StringBuilder();

            varchar.AppendFormat("[{0}] Xml", column.Name);
            varchar.Append(this.AppendRules(column));

            return varchar.ToString();
        }

        private string BuildFloat(ColumnMapper column)
        {
            var varchar = new System.Text.StringBuilder();

            varchar.AppendFormat("[{0}] float ", column.Name);
            varchar.Append(this.AppendRules(column));

            return varchar.ToString();
        }

        private string BuildBit(ColumnMapper column)
        {
            var varchar = new System.Text.StringBuilder();

            varchar.AppendFormat("[{0}] bit ", column.Name);
            varchar.Append(this.AppendRules(column));

            return varchar.ToString();
        }

        /// <summary>
        /// Precision and scale fall back to 18 and 2 only when both are 0; precision 10 with scale
        /// 0 stays decimal (10, 0).
        /// </summary>
        private string BuildDecimal(ColumnMapper column)
        {
            var varchar = new System.Text.StringBuilder();
            var precision = column.Rules.DecimalPrecision;
            var scale = column.Rules.DecimalScale;

            if (column.Rules.DecimalPrecision == 0 && column.Rules.DecimalScale == 0)
            {
                precision = 18;
                scale = 2;
            }

            varchar.Append($"[{column.Name}] decimal ({precision}, {scale})");
            varchar.Append(this.AppendRules(column));

            return varchar.ToString();
        }

        /// <summary>
        /// short shares the int builder, float and double both become SQL float, and the listed
        /// nullable forms map like their base types. Types not in this map, such as decimal? or
        /// bool?, make the lookup in CreateTableExecution throw KeyNotFoundException. Enums and the
        /// two namespace cases are routed to int or long entries before lookup, so their own types
        /// never need to be in the map.
        /// </summary>
        private void BuildMappings()
        {
            this.mappings = new System.Collections.Generic.Dictionary<Type, Func<ColumnMapper, string>>
                                {
                                    {typeof (string), BuildVarchar},
                                    {typeof (short), BuildIntColumn},
                                    {typeof (int), BuildIntColumn},
                                    {typeof (int?), BuildIntColumn},
                                    {typeof (long), BuildBigIntColumn},
                                    {typeof (long?), BuildBigIntColumn},
                                    {typeof (float), BuildFloat},
                                    {typeof (double), BuildFloat},
                                    {typeof (decimal), BuildDecimal},
                                    {typeof (bool), BuildBit},
                                    {typeof (DateTime), BuildDateTime},
                                    {typeof (DateTime?), BuildDateTime},
                                    {typeof (DateTimeOffset), BuildDateTimeOffset},
                                    {typeof (DateTimeOffset?), BuildDateTimeOffset},
                                    {typeof (byte[]), BuildBlob},
                                    {typeof (Guid), BuildGuid},
                                    {typeof (Guid?), BuildGuid},
                                    {typeof (Lordenix.DataAwareObject.DatabaseTypes.DataAwareXml), BuildXml}
                                };
        }

        #endregion

        #region CreateTable

        /// <summary>
        /// Runs the same synchronous work on a thread-pool thread through Task.Run, and its
        /// exceptions surface when the task is awaited.
        /// </summary>
        public static async Task CreateTableAsync(IDatabaseObject database, TableMapper mappings)
        {
            await Task.Run(() =>{ CreateTableExecution(database, mappings); });
        }

        public static void CreateTable(IDatabaseObject database, TableMapper mappings)
        {
            CreateTableExecution(database, mappings);
        }

        #endregion

        #region CreateTableExecution
        private static void CreateTableExecution(IDatabaseObject database, TableMapper mappings)
        {
            if (database == null)
            {
                throw new ArgumentNullException("database");
            }

            if (mappings == null)
            {
                throw new ArgumentNullException("mappings");
            }

            // dbo is taken to exist. Any other schema is looked up by name, with single quotes
            // doubled so a name containing a quote stays one string literal.
            if (!mappings.Schema.Equals("dbo", StringComparison.InvariantCultureIgnoreCase))
            {
                var schemaCount = database.RunScalar<int>("SELECT count(*) FROM sys.schemas WHERE name = '" + mappings.Schema.Replace("'", "''") + "'");

                // A missing schema ends the call before any table SQL is built.
                if (schemaCount == 0)
                {
                    throw new LordenixDatabaseException(database.Connection, null, "Database scheme " + mappings.Schema + " not available.");
                }
            }

            var creator = new TableCreator();

            var columns = new System.Collections.Generic.List<string>(mappings.Columns.Count + 5);

            foreach (ColumnMapper column in mappings.Columns)
            {
                // Enums and nullable enums become int, types exactly in the
                // Lordenix.DataAwareObject namespace become bigint, and types whose namespace
                // starts with the other prefix become int. These branches add no NULL or NOT NULL
                // clause, so the server default decides their nullability.
                if (column.DataType.IsEnum)
                {
                    columns.Add(creator.mappings[typeof(int)].Invoke(column));
                }
                else if (column.DataType.IsNullableEnum())
                {
                    columns.Add(creator.mappings[typeof(int?)].Invoke(column));
                }
                else if (column.DataType.Namespace == "Lordenix.DataAwareObject")
                {
                    columns.Add(creator.mappings[typeof(long)].Invoke(column));
                }
                else if (column.DataType.Namespace.StartsWith("Pastel.Evolution"))
                {
                    columns.Add(creator.mappings[typeof(int)].Invoke(column));
                }
                else
                {
                    // Other types are looked up by their exact Type. AllowNull chooses NULL or NOT
                    // NULL, and ColumnRules makes it NOT NULL for every primary key.
                    columns.Add(creator.mappings[column.DataType].Invoke(column) + " " + (column.Rules.AllowNull ? "NULL" : "NOT NULL"));
                }
            }

            // Column definitions are joined with a comma and a line break, and tableName wraps
            // them as "[Schema].[Name] (cols);".
            var query = string.Join(",\r\n", columns.ToArray());

            var tableName = string.Format("[{0}].[{1}] ({2});", mappings.Schema, mappings.Name, query);

            var createTableScript = $"CREATE TABLE {tableName}";

            // Each non-null DefaultValue becomes a named constraint appended after the CREATE
            // TABLE, including defaults on enum and namespace-mapped columns. Strings are quoted
            // with inner quotes doubled, and other values are interpolated as they are. Example:
            // table Orders, column Status, default "New" gives "ALTER TABLE [dbo].[Orders] ADD
            // CONSTRAINT [DFOrders_Status] DEFAULT (('New')) FOR [Status];".
            foreach (ColumnMapper columnMapper in mappings.Columns.Where(c => c.Rules.DefaultValue != null))
            {
                var value = (columnMapper.DataType == typeof(string)) ? "'" + columnMapper.Rules.DefaultValue.ToString().Replace("'", "''") + "'" : columnMapper.Rules.DefaultValue;

                createTableScript += $"ALTER TABLE [{mappings.Schema}].[{mappings.Name}] ADD CONSTRAINT [DF{mappings.Name}_{columnMapper.Name}] DEFAULT (({value})) FOR [{columnMapper.Name}];";
            }

            // The whole script is keyed by table name for CheckAndCreateDatabaseTables.
            var queryToExecute = new System.Collections.Generic.Dictionary<string, string>

                                     {
                                         {mappings.Name, createTableScript}
                                     };

            // Only a false result leads to the column comparison below.
            if (!database.CheckAndCreateDatabaseTables(mappings.Schema, queryToExecute))
            {
                // Placeholder {1} is the table name and {0} the schema, both with single quotes
                // doubled.
                var checkColumnsSql = string.Format(@"SELECT *
									FROM INFORMATION_SCHEMA.COLUMNS
									WHERE TABLE_NAME='{1}'
									AND TABLE_SCHEMA='{0}'",
                    mappings.Schema.Replace("'", "''"), mappings.Name.Replace("'", "''"));

                // FillTable runs once here; the Select projection is lazy and is re-evaluated over
                // that table on each Contains below.
                var currentTableColumns =
                    database.FillTable(checkColumnsSql).AsEnumerable().Select(rows => rows.Field<string>("COLUMN_NAME"));

                var newTableColumns = new System.Collections.Generic.List<string>();

                foreach (var mapping in mappings.Columns)
                {
                    // Matching ignores case, so a mapping named "status" counts as present when
                    // the table has "Status". Type and rule differences on existing columns are
                    // not checked.
                    if (!currentTableColumns.Contains(mapping.Name, StringComparer.InvariantCultureIgnoreCase))
                    {
                        if (mapping.DataType.IsEnum)
                        {
                            newTableColumns.Add(creator.mappings[typeof (int)].Invoke(mapping));
                        }
                        else if (mapping.DataType.IsNullableEnum())
                        {
                            newTableColumns.Add(creator.mappings[typeof (int?)].Invoke(mapping));
                        }
                        else if (mapping.DataType.Namespace == "Lordenix.DataAwareObject")
                        {
                            newTableColumns.Add(creator.mappings[typeof (long)].Invoke(mapping));
                        }
                        else if (mapping.DataType.Namespace.StartsWith("Pastel.Evolution"))
                        {
                            newTableColumns.Add(creator.mappings[typeof (int)].Invoke(mapping));
                        }
                        else
                        {
                            // Unlike the create path, the default constraint is written inline in
                            // the column definition. The enum and namespace branches above get no
                            // default or NULL clause in this path.
                            var defaultScript = string.Empty;

                            if (mapping.Rules.DefaultValue != null)
                            {
                                var value = (mapping.DataType == typeof(string)) ? "'" + mapping.Rules.DefaultValue.ToString().Replace("'", "''") + "'" : mapping.Rules.DefaultValue;

                                defaultScript = $" CONSTRAINT [DF{mappings.Name}_{mapping.Name}] DEFAULT (({value}))";
                            }

                            newTableColumns.Add(creator.mappings[mapping.DataType].Invoke(mapping) + " " +
                                                (mapping.Rules.AllowNull ? "NULL" : "NOT NULL") + defaultScript);
                        }
                    }
                }

                string addColumnScript = string.Empty;

                // Nothing runs when every mapped column already exists; otherwise all missing
                // columns are added in one statement.
                if (newTableColumns.Count > 0)
                {
                    addColumnScript = string.Format("ALTER TABLE [{0}].[{1}] ADD {2}", mappings.Schema, mappings.Name,
                        string.Join(",\r\n", newTableColumns.ToArray()));

                    database.Run(addColumnScript);
                }
            }
        }
        #endregion

        /// <summary>
        /// Filled by BuildMappings from the constructor, with exact CLR types as keys.
        /// </summary>
        private System.Collections.Generic.Dictionary<Type, Func<ColumnMapper, string>> mappings;

        #region AppendRules

        /// <summary>
        /// Returns the clauses, each with a leading space, in the order primary key, Unique,
        /// identity. For example, PrimaryKey plus AutoIncrement gives " primary key identity(1,
        /// 1)". The result is empty when no rule is set.
        /// </summary>
        private string AppendRules(ColumnMapper column)
        {
            var rules = new System.Text.StringBuilder();

            if (column.Rules.PrimaryKey)
            {
                rules.Append(" primary key");
            }

            if (column.Rules.Unique)
            {
                rules.Append(" Unique");
            }

            if (column.Rules.AutoIncrement)
            {
                rules.Append(" identity(1, 1)");
            }

            return rules.ToString();
        }

        #endregion
    }
}
