using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using Lordenix.Data.Databases.LordenixDataProtocol;
using Lordenix.Data.Databases.DatabaseCreation;

namespace Lordenix.Data.Databases.Pervasive
{
    /// <inheritdoc />
    public class PervasiveDatabaseObjectODBC : IDatabaseObject
    {
        private readonly LordenixCore core;
        private readonly string databaseName;
        private readonly PervasiveDatabaseConnection connectionSettings;
        private OdbcConnection connection;
        private Exception lastExcpetion;

        /// <summary>
        /// Initializes a new instance of the <see cref="PervasiveDatabaseObjectODBC"/> class.
        /// </summary>
        /// <param name="core">The core.</param>
        /// <param name="name">The name.</param>
        /// <param name="connection">The connection.</param>
        public PervasiveDatabaseObjectODBC(LordenixCore core, string name, PervasiveDatabaseConnection connection)
        {
            // The constructor builds the ODBC connection object but never opens it; each operation
            // opens and closes it on its own.
            databaseName = name;
            connectionSettings = connection;
            this.core = core;

            InitConnection();
        }

        /// <summary>
        /// Gets the name of the database.
        /// </summary>
        /// <value>
        /// The name of the database.
        /// </value>
        public string DatabaseName => databaseName;

        /// <summary>
        /// Gets the connection.
        /// </summary>
        /// <value>
        /// The connection.
        /// </value>
        public IDatabaseConnection Connection => connectionSettings;

        [ExcludeFromCodeCoverage]
        public bool IsActive => throw new NotImplementedException();

        /// <summary>
        /// Gets the last error.
        /// </summary>
        /// <value>
        /// The last error.
        /// </value>
        public Exception LastError => lastExcpetion;

        /// <summary>
        /// Tests the database.
        /// </summary>
        /// <returns><c>true</c> if the database passes a test connection.</returns>
        public bool TestDatabase()
        {
            try
            {
                // This succeeds as soon as Open succeeds. The finally block closes the connection
                // again, so a passing test leaves nothing open.
                OpenConnection();
                return true;
            }
            catch (Exception e)
            {
                // A failed test is reported through the false return value and LastError; it never
                // throws.
                lastExcpetion = e;
                return false;
            }
            finally
            {
                CloseConnection();
            }
        }

        [ExcludeFromCodeCoverage]
        public bool CheckandCreateDatabaseViews(string schemaName, Dictionary<string, string> tableNamesAndCreationScript)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public bool CheckandCreateDatabaseViews(Dictionary<string, string> tableNamesAndCreationScript)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public bool CheckAndCreateDatabaseTables(string schemaName, Dictionary<string, string> tableNamesAndCreationScript)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public bool CheckAndCreateDatabaseTables(Dictionary<string, string> tableNamesAndCreationScript)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public bool CheckandCreateDatabaseFunctions(string schemaName, Dictionary<string, string> tableNamesAndCreationScript)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public bool CheckandCreateDatabaseFunctions(Dictionary<string, string> tableNamesAndCreationScript)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public bool CheckandCreateDatabaseProcedures(string schemaName, Dictionary<string, string> procedureNamesAndCreationScript)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public bool CheckandCreateDatabaseProcedures(Dictionary<string, string> procedureNamesAndCreationScript)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Fills the table.
        /// </summary>
        /// <param name="query">The query in string form.</param>
        /// <returns>The return <see cref="DataTable"/> of the query</returns>
        /// <exception cref="LordenixDatabaseException"></exception>
        public DataTable FillTable(string query)
        {
            return FillTable(query, null);
        }

        /// <summary>
        /// Fills the table.
        /// </summary>
        /// <param name="query">The query in string form.</param>
        /// <param name="data">The data which the query needs to run.</param>
        /// <returns>The return <see cref="DataTable"/> of the query</returns>
        /// <exception cref="LordenixDatabaseException"></exception>
        public DataTable FillTable(string query, Dictionary<string, object> data)
        {
            // Fill opens the connection itself when it is closed and closes it again afterwards,
            // so this path does not call OpenConnection or CloseConnection.
            var command = new OdbcDataAdapter(query, connection);

            if (data != null)
            {
                // Parameters are added in the dictionary's enumeration order, which is also the
                // order the driver receives them in.
                foreach (var keypair in data)
                {
                    command.SelectCommand.Parameters.AddWithValue(keypair.Key, keypair.Value);
                }
            }

            var table = new DataTable();

            try
            {
                command.Fill(table);
            }
            catch (Exception e)
            {
                // Failures here are wrapped and rethrown, but LastError is not updated, unlike Run
                // and RunScalar.
                throw new LordenixDatabaseException(Connection, e, "Failed to execute query", query, data);
            }

            return table;
        }


        /// <summary>
        /// Fills the table.
        /// </summary>
        /// <param name="query">The query in <see cref="ConstructedQuery"/> form.</param>
        /// <returns>
        /// The return <see cref="DataTable"/> of the query
        /// </returns>
        /// <exception cref="LordenixDatabaseException"></exception>
        public DataTable FillTable(ConstructedQuery query)
        {
            return FillTable(query.Query, query.Values);
        }

        /// <summary>
        /// Appends to the table.
        /// </summary>
        /// <param name="query">The query in string form.</param>
        /// <param name="tableToAppendData">The table to append data to.</param>
        /// <exception cref="LordenixDatabaseException"></exception>
        public void AppendToTable(string query, DataTable tableToAppendData)
        {
            AppendToTable(query, tableToAppendData, null);
        }

        /// <summary>
        /// Appends to the table.
        /// </summary>
        /// <param name="query">The query in string form.</param>
        /// <param name="tableToAppendData">The table to append data to.</param>
        /// <param name="data">The data which the query needs to run.</param>
        /// <exception cref="LordenixDatabaseException"></exception>
        public void AppendToTable(string query, DataTable tableToAppendData, Dictionary<string, object> data)
        {
            // Same pattern as FillTable, except the rows go into the caller's table. If that table
            // has a primary key, incoming rows with a matching key update the existing rows
            // instead of being added.
            var command = new OdbcDataAdapter(query, connection);

            if (data != null)
            {
                foreach (var keypair in data)
                {
                    command.SelectCommand.Parameters.AddWithValue(keypair.Key, keypair.Value);
                }
            }

            try
            {
                command.Fill(tableToAppendData);
            }
            catch (Exception e)
            {
                throw new LordenixDatabaseException(Connection, e, "Failed to execute query", query, data);
            }
        }


        /// <summary>
        /// Appends to the table.
        /// </summary>
        /// <param name="query">The query in <see cref="ConstructedQuery"/> form.</param>
        /// <param name="tableToAppendData">The table to append data to.</param>
        /// <exception cref="LordenixDatabaseException"></exception>
        public void AppendToTable(ConstructedQuery query, DataTable tableToAppendData)
        {
            AppendToTable(query.Query, tableToAppendData, query.Values);
        }

        /// <summary>
        /// Runs the query passed in a the specified query as a nonquery.
        /// </summary>
        /// <param name="query">The query in string form.</param>
        /// <exception cref="LordenixDatabaseException"></exception>
        public void Run(string query)
        {
            Run(query, null);
        }

        /// <summary>
        /// Runs the query passed in as the specified query string as a nonquery.
        /// </summary>
        /// <param name="query">The query in string form.</param>
        /// <param name="data">The data which the query needs to run.</param>
        /// <exception cref="LordenixDatabaseException"></exception>
        public void Run(string query, Dictionary<string, object> data)
        {

            var command = new OdbcCommand(query, connection);
            if (data != null)
            {
                foreach (var keypair in data)
                {
                    command.Parameters.AddWithValue(keypair.Key, keypair.Value);
                }
            }

            // The connection is opened only for the length of this one command. The finally block
            // closes it whether the command succeeds or fails, so the connection never stays open
            // between calls.
            try
            {
                OpenConnection();
                command.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                // The original exception is kept in LastError before it is wrapped, so callers can
                // still inspect it after catching the wrapper.
                lastExcpetion = e;
                throw new LordenixDatabaseException(Connection, e, "Failed to execute query", query, data);
            }
            finally
            {
                CloseConnection();
            }
        }


        /// <summary>
        /// Runs the query passed in as the specified query in <see cref="ConstructedQuery"/> form.
        /// </summary>
        /// <param name="query">The query in <see cref="ConstructedQuery"/> form.</param>
        /// <exception cref="LordenixDatabaseException"></exception>
        public void Run(ConstructedQuery query)
        {
            Run(query.Query, query.Values);
        }


        [ExcludeFromCodeCoverage]
        public void RunAsTransaction(string query)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public void RunAsTransaction(string query, Dictionary<string, object> data)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public DataTable FillTableAsTransaction(string query, int maxRetries = 10)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public DataTable FillTableAsTransaction(string query, Dictionary<string, object> data, int maxRetries = 10)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public void RunTransaction(IDatabaseTransaction transaction)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public IDatabaseTransaction CreateTransaction()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Runs the query as a scalar as the specified query.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="query">The query in string form.</param>
        /// <returns>The value of the first column of the first row.</returns>
        /// <exception cref="LordenixDatabaseException"></exception>
        public T RunScalar<T>(string query)
        {
            // This is a direct cast of the boxed result. No rows gives null, which throws
            // NullReferenceException for a value type T. A database NULL gives DBNull, which
            // throws InvalidCastException. Both are thrown outside the try block, so neither is
            // wrapped in LordenixDatabaseException.
            return (T)RunScalar(query, null);
        }

        /// <summary>
        /// Runs the query as a scalar as the specified query.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="query">The query in string form.</param>
        /// <param name="data">The data which the query needs to run.</param>
        /// <returns>The value of the first column of the first row.</returns>
        /// <exception cref="LordenixDatabaseException"></exception>
        public T RunScalar<T>(string query, Dictionary<string, object> data)
        {
            // The cast rules for the generic overload above apply here as well.
            return (T)RunScalar(query, data);
        }

        /// <summary>
        /// Runs the query as a scalar as the specified query.
        /// </summary>
        /// <param name="query">The query in string form.</param>
        /// <returns>The value of the first column of the first row.</returns>
        /// <exception cref="LordenixDatabaseException"></exception>
        public object RunScalar(string query)
        {
            return RunScalar(query, null);
        }

        /// <summary>
        /// Runs the query as a scalar as the specified query.
        /// </summary>
        /// <param name="query">The query in string form.</param>
        /// <param name="data">The data which the query needs to run.</param>
        /// <returns>The value of the first column of the first row.</returns>
        /// <exception cref="LordenixDatabaseException"></exception>
        public object RunScalar(string query, Dictionary<string, object> data)
        {
            var command = new OdbcCommand(query, connection);
            if (data != null)
            {
                foreach (var keypair in data)
                {
                    command.Parameters.AddWithValue(keypair.Key, keypair.Value);
                }
            }
            try
            {
                OpenConnection();
                // ExecuteScalar returns the first column of the first row, or null when the query
                // returns no rows. The finally block runs after the value has been read, so
                // returning from inside the try is fine.
                return command.ExecuteScalar();
            }
            catch (Exception e)
            {
                lastExcpetion = e;
                throw new LordenixDatabaseException(Connection, e, "Failed to execute query", query, data);
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Gets the last insert primary key.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>The primary key of the last inserted item.</returns>
        /// <exception cref="NotImplementedException"></exception>
        [ExcludeFromCodeCoverage]
        public T GetLastInsertPrimaryKey<T>(string tableName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the last insert primary key.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="schemaName">Name of the schema.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>The primary key of the last inserted item.</returns>
        /// <exception cref="NotImplementedException"></exception>
        [ExcludeFromCodeCoverage]
        public T GetLastInsertPrimaryKey<T>(string schemaName, string tableName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the last insert primary key.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>The primary key of the last inserted item.</returns>
        /// <exception cref="NotImplementedException"></exception>
        [ExcludeFromCodeCoverage]
        public object GetLastInsertPrimaryKey(string tableName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the last insert primary key.
        /// </summary>
        /// <param name="schemaName">Name of the schema.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>The primary key of the last inserted item.</returns>
        /// <exception cref="NotImplementedException"></exception>
        [ExcludeFromCodeCoverage]
        public object GetLastInsertPrimaryKey(string schemaName, string tableName)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public string SafeString(string stringToMakeDatabaseSafe)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Creates a select query with a dbo schema
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>The query and the parameters for passing into <see cref="Run"/></returns>
        public ConstructedQuery CreateSelectQuery(string tableName)
        {
            // Overloads without a schema argument always use the "dbo" schema.
            return CreateSelectQuery("dbo", tableName, null, null);
        }


        /// <summary>
        /// Creates the select query.
        /// </summary>
        /// <param name="schemaName">Name of the schema.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <returns></returns>
        public ConstructedQuery CreateSelectQuery(string schemaName, string tableName)
        {
            return CreateSelectQuery(schemaName, tableName, null, null);
        }

        [ExcludeFromCodeCoverage]
        public ConstructedQuery CreateSelectQuery(IQueryOptions queryOptions)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Creates the select query.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="andClause">The residules clause.</param>
        /// <returns></returns>
        public ConstructedQuery CreateSelectQuery(string tableName, Dictionary<string, object> andClause)
        {
            return CreateSelectQuery("dbo", tableName, null, andClause);
        }

        /// <summary>
        /// Creates the select query.
        /// </summary>
        /// <param name="schemaName">Name of the schema.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="andClause">The residules clause.</param>
        /// <returns></returns>
        public ConstructedQuery CreateSelectQuery(string schemaName, string tableName, Dictionary<string, object> andClause)
        {
            return CreateSelectQuery(schemaName, tableName, null, andClause);
        }

        /// <summary>
        /// Creates the select query.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="columns">The columns.</param>
        /// <returns></returns>
        public ConstructedQuery CreateSelectQuery(string tableName, IEnumerable<string> columns)
        {
            return CreateSelectQuery("dbo", tableName, columns, null);
        }

        /// <summary>
        /// Creates the select query.
        /// </summary>
        /// <param name="schemaName">Name of the schema.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="columns">The columns.</param>
        /// <returns></returns>
        public ConstructedQuery CreateSelectQuery(string schemaName, string tableName, IEnumerable<string> columns)
        {
            return CreateSelectQuery(schemaName, tableName, columns, null);
        }

        /// <summary>
        /// Creates the select query.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="columns">The columns.</param>
        /// <param name="andClause">The residules clause.</param>
        /// <returns></returns>
        public ConstructedQuery CreateSelectQuery(string tableName, IEnumerable<string> columns, Dictionary<string, object> andClause)
        {
            return CreateSelectQuery("dbo", tableName, columns, andClause);
        }

        /// <summary>
        /// Creates the select query.
        /// </summary>
        /// <param name="schemaName">Name of the schema.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="columns">The columns.</param>
        /// <param name="andClause">The residules clause.</param>
        /// <returns></returns>
        public ConstructedQuery CreateSelectQuery(string schemaName, string tableName, IEnumerable<string> columns, Dictionary<string, object> andClause)
        {
            var query = new ConstructedQuery();
            var sb = new StringBuilder();
            sb.Append(" select ");
            // A null or empty column list selects every column.
            if (columns == null || !columns.Any())
            {
                sb.Append(" * ");
            }
            else
            {
                var columndsSb = new StringBuilder();
                foreach (var column in columns)
                {
                    // Every column gets a leading ", ", and the first two characters are cut off
                    // afterwards. For example, columns a and b give ", a, b", which becomes "a,
                    // b".
                    columndsSb.Append(", " + column);
                }
                sb.Append(columndsSb.ToString().Substring(2));
            }
            sb.Append(" from ");
            sb.Append(schemaName);
            sb.Append(".");
            sb.Append(tableName);
            if (andClause != null && andClause.Count > 0)
            {
                sb.Append(" where ");
                var firstCondition = true;
                // Conditions are always joined with "and" and compared with "="; there is no other
                // operator. Table, schema and column names are written into the SQL text exactly
                // as given.
                foreach (var restriction in andClause)
                {
                    if (!firstCondition)
                    {
                        sb.Append(" and ");
                    }
                    firstCondition = false;
                    // Condition parameter keys take the "@Condition" prefix, so a column can appear in
                    // the where clause without clashing with a "@column" value from another
                    // builder. For example, column Id becomes "Id = ?" with the key "@ConditionId".
                    var conditionKey = "@Condition" + restriction.Key;
                    sb.Append(restriction.Key);
                    sb.Append(" = ");
                    sb.Append("?");
                    query.Values.Add(conditionKey, restriction.Value);
                }
            }
            // The resulting text looks like " select a, b from dbo.T where Id = ?;".
            sb.Append(";");
            query.Query = sb.ToString();

            return query;
        }

        /// <summary>
        /// Creates the insert query.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="columnsAndValues">The columns and values.</param>
        /// <returns></returns>
        public ConstructedQuery CreateInsertQuery(string tableName, Dictionary<string, object> columnsAndValues)
        {
            return CreateInsertQuery("dbo", tableName, columnsAndValues);
        }

        /// <summary>
        /// Creates the insert query.
        /// </summary>
        /// <param name="schemaName">Name of the schema.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="columnsAndValues">The columns and values.</param>
        /// <returns></returns>
        public ConstructedQuery CreateInsertQuery(string schemaName, string tableName, Dictionary<string, object> columnsAndValues)
        {
            var query = new ConstructedQuery();

            // For {Id: 1, Name: "x"} this produces "insert into dbo.T  (Id, Name) VALUES (?,
            // ?);" and adds @Id and @Name to query.Values.
            query.Query = string.Format("insert into {0}.{1} {2}", schemaName, tableName, buildInsertColumns(columnsAndValues, query.Values));

            return query;
        }

        [ExcludeFromCodeCoverage]
        public ConstructedQuery CreateInsertQuery(string tableName, Dictionary<string, object> columnsAndValues, IEnumerable<string> output)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public ConstructedQuery CreateInsertQuery(string schemaName, string tableName, Dictionary<string, object> columnsAndValues, IEnumerable<string> output)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Creates the update query.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="columnsAndValues">The columns and values.</param>
        /// <returns></returns>
        public ConstructedQuery CreateUpdateQuery(string tableName, Dictionary<string, object> columnsAndValues)
        {
            return CreateUpdateQuery("dbo", tableName, columnsAndValues, null);
        }

        /// <summary>
        /// Creates the update query.
        /// </summary>
        /// <param name="schemaName">Name of the schema.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="columnsAndValues">The columns and values.</param>
        /// <returns></returns>
        public ConstructedQuery CreateUpdateQuery(string schemaName, string tableName, Dictionary<string, object> columnsAndValues)
        {
            return CreateUpdateQuery(schemaName, tableName, columnsAndValues, null);
        }

        /// <summary>
        /// Creates the update query.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="columnsAndValues">The columns and values.</param>
        /// <param name="andClause">The residules clause.</param>
        /// <returns></returns>
        public ConstructedQuery CreateUpdateQuery(string tableName, Dictionary<string, object> columnsAndValues, Dictionary<string, object> andClause)
        {
            return CreateUpdateQuery("dbo", tableName, columnsAndValues, andClause);
        }

        /// <summary>
        /// Creates the update query.
        /// </summary>
        /// <param name="schemaName">Name of the schema.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="columnsAndValues">The columns and values.</param>
        /// <param name="andClause">The residules clause.</param>
        /// <returns></returns>
        public ConstructedQuery CreateUpdateQuery(string schemaName, string tableName, Dictionary<string, object> columnsAndValues, Dictionary<string, object> andClause)
        {
            var sb = new StringBuilder();
            var query = new ConstructedQuery();
            sb.Append("update ");
            sb.Append(schemaName);
            sb.Append(".");
            sb.Append(tableName);
            sb.Append(" set ");
            var columnData = string.Empty;
            foreach (var cav in columnsAndValues)
            {
                // Each assignment gets a leading ", " and a trailing newline. For example, {A: 1,
                // B: 2} gives "A = ?\nB = ?\n" once the first two characters are cut off.
                columnData += string.Format(", {0} = ?\n", cav.Key);
            }
            // An empty columnsAndValues leaves this string empty, and Substring(2) on it throws
            // ArgumentOutOfRangeException. At least one column is required.
            sb.Append(columnData.Substring(2));

            // Set values use the plain "@" prefix, while conditions use "@Condition". Updating
            // Name where Name matches therefore yields the two distinct keys "@Name" and
            // "@ConditionName".
            foreach (var cav in columnsAndValues)
            {
                query.Values.Add("@" + cav.Key, cav.Value);
            }

            // With no conditions the statement has no where clause and updates every row in the
            // table.
            if (andClause != null && andClause.Count > 0)
            {
                sb.Append(" where ");
                var firstCondition = true;
                foreach (var restriction in andClause)
                {
                    if (!firstCondition)
                    {
                        sb.Append(" and ");
                    }
                    firstCondition = false;
                    var conditionKey = "@Condition" + restriction.Key;
                    sb.Append(restriction.Key);
                    sb.Append(" = ");
                    sb.Append("?");
                    query.Values.Add(conditionKey, restriction.Value);
                }
            }
            sb.Append(";");
            query.Query = sb.ToString();

            return query;
        }


        /// <summary>
        /// Creates the deletion query.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <returns></returns>
        public ConstructedQuery CreateDeletionQuery(string tableName)
        {
            return CreateDeletionQuery("dbo", tableName, null);
        }


        /// <summary>
        /// Creates the deletion query.
        /// </summary>
        /// <param name="schemaName">Name of the schema.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <returns></returns>
        public ConstructedQuery CreateDeletionQuery(string schemaName, string tableName)
        {
            return CreateDeletionQuery(schemaName, tableName, null);
        }


        /// <summary>
        /// Creates the deletion query.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="andClause">The residules clause.</param>
        /// <returns></returns>
        public ConstructedQuery CreateDeletionQuery(string tableName, Dictionary<string, object> andClause)
        {
            return CreateDeletionQuery("dbo", tableName, andClause);
        }

        /// <summary>
        /// Creates the deletion query.
        /// </summary>
        /// <param name="schemaName">Name of the schema.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="andClause">The residules clause.</param>
        /// <returns></returns>
        public ConstructedQuery CreateDeletionQuery(string schemaName, string tableName, Dictionary<string, object> andClause)
        {
            var query = new ConstructedQuery();
            var sb = new StringBuilder();
            sb.Append("delete from ");
            sb.Append(schemaName);
            sb.Append(".");
            sb.Append(tableName);
            // With a null or empty andClause the statement becomes "delete from schema.table;" and
            // removes every row.
            if (andClause != null && andClause.Count > 0)
            {
                sb.Append(" where ");
                var firstCondition = true;
                foreach (var restriction in andClause)
                {
                    if (!firstCondition)
                    {
                        sb.Append(" and ");
                    }
                    firstCondition = false;
                    var conditionKey = "@Condition" + restriction.Key;
                    sb.Append(restriction.Key);
                    sb.Append(" = ");
                    sb.Append("?");
                    query.Values.Add(conditionKey, restriction.Value);
                }
            }
            sb.Append(";");
            query.Query = sb.ToString();

            return query;
        }


        [ExcludeFromCodeCoverage]
        public string GetLastInsertPrimaryKeyQuery(string tableName)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public string GetLastInsertPrimaryKeyQuery(string schemaName, string tableName)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public void CreateTable(TableMapper table)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Rebuilds the connection to the database.
        /// </summary>
        /// <exception cref="LordenixDatabaseException">Failed to reconnect after 5 attempts.</exception>
        public void RebuildConnection()
        {
            var maxAttempts = 5;
            // This tries up to five times with no delay between attempts. The first success
            // returns with the connection left open, and the caller owns closing it.
            for (var i = 0; i < 5; i++)
            {
                try
                {
                    OpenConnection();
                    return;
                }
                catch (Exception ex)
                {
                    // LastError is overwritten on each failed attempt, so after the final throw it
                    // holds the fifth failure.
                    lastExcpetion = ex;
                    // The exception is raised only on the last pass. Earlier failures are
                    // swallowed so the loop can try again.
                    if (i == (maxAttempts - 1))
                    {
                        throw new LordenixDatabaseException(Connection, ex, "Failed to reconnect after 5 attempts.");
                    }
                }
            }
        }

        [ExcludeFromCodeCoverage]
        public object Clone()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public void Dispose()
        {
            // The connection is closed before it is disposed. The null check covers an instance
            // whose connection was never assigned.
            if (connection != null)
            {
                CloseConnection();
                connection.Dispose();
            }
        }

        private void OpenConnection()
        {
            connection.Open();
        }

        private void CloseConnection()
        {
            // Close is skipped when the connection is already Closed or Broken. That makes this
            // safe to call from finally blocks whatever state the open left behind.
            if (connection.State != ConnectionState.Closed && connection.State != ConnectionState.Broken)
            {
                connection.Close();
            }
        }

        private string buildInsertColumns(IDictionary<string, object> andClause, IDictionary<string, object> parameters)
        {
            List<String> columns = new List<string>();
            List<string> values = new List<string>();
            // Columns, placeholders and parameters are filled in one pass, so their order always
            // matches.
            foreach (KeyValuePair<string, object> restriction in andClause)
            {
                columns.Add(restriction.Key);
                values.Add("?");
                // Parameters are added to the caller's collection passed in as an argument. The
                // ConstructedQuery receives its values through this side effect, not through the
                // return value.
                parameters.Add("@" + restriction.Key, restriction.Value);
            }
            return string.Format(" ({0}) VALUES ({1});", string.Join(", ", columns.ToArray()), string.Join(", ", values.ToArray()));
        }

        private void InitConnection()
        {
            // The doubled braces are string.Format escapes and produce one literal pair around the
            // driver name. The configured database value is appended straight after "DBQ=".
            connection = new OdbcConnection(
                string.Format(
                    "Driver={{Pervasive ODBC Engine Interface}};DBQ={0};",
                    connectionSettings.Database
                    )
                );
        }

        /// <summary>
        /// Will clone only the connection, you will need to open a new database object with the same connection.
        /// </summary>
        /// <returns></returns>
        public IDatabaseObject CloneConnection()
        {
            // The clone shares the same connection settings object. It gets the fixed name
            // "ClonedDatabase", not this instance's name.
            return new PervasiveDatabaseObjectODBC(core, "ClonedDatabase",
                this.Connection as PervasiveDatabaseConnection);
        }

        [ExcludeFromCodeCoverage]
        public string CreateWhereQuery(ConstructedQuery query, Dictionary<string, object> andClause)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        IDatabaseConnection IDatabaseObject.Connection => throw new NotImplementedException();
        [ExcludeFromCodeCoverage]
        string IDatabaseObject.DatabaseName => throw new NotImplementedException();
        [ExcludeFromCodeCoverage]
        bool IDatabaseObject.TestDatabase()
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        bool IDatabaseObject.CheckAndCreateDatabaseTables(string schemaName, Dictionary<string, string> tableNamesAndCreationScript)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        bool IDatabaseObject.CheckAndCreateDatabaseTables(Dictionary<string, string> tableNamesAndCreationScript)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        string IDatabaseObject.CreateWhereQuery(ConstructedQuery query, Dictionary<string, object> andClause)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        bool IDatabaseObject.CheckandCreateDatabaseFunctions(Dictionary<string, string> tableNamesAndCreationScript)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        bool IDatabaseObject.CheckandCreateDatabaseProcedures(Dictionary<string, string> procedureNamesAndCreationScript)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        System.Data.DataTable IDatabaseObject.FillTable(string query)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        System.Data.DataTable IDatabaseObject.FillTable(string query, Dictionary<string, object> data)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        System.Data.DataTable IDatabaseObject.FillTable(ConstructedQuery query)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        void IDatabaseObject.AppendToTable(string query, System.Data.DataTable tableToAppendData)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        void IDatabaseObject.AppendToTable(string query, System.Data.DataTable tableToAppendData, Dictionary<string, object> data)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        void IDatabaseObject.AppendToTable(ConstructedQuery query, System.Data.DataTable tableToAppendData)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        void IDatabaseObject.Run(string query)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        void IDatabaseObject.Run(string query, Dictionary<string, object> data)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        void IDatabaseObject.Run(ConstructedQuery query)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        void IDatabaseObject.RunAsTransaction(string query)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        void IDatabaseObject.RunAsTransaction(string query, Dictionary<string, object> data)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        void IDatabaseObject.RunTransaction(IDatabaseTransaction transaction)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        T IDatabaseObject.RunScalar<T>(string query)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        T IDatabaseObject.RunScalar<T>(string query, Dictionary<string, object> data)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        object IDatabaseObject.RunScalar(string query)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        object IDatabaseObject.RunScalar(string query, Dictionary<string, object> data)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        T IDatabaseObject.GetLastInsertPrimaryKey<T>(string tableName)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        T IDatabaseObject.GetLastInsertPrimaryKey<T>(string schemaName, string tableName)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        object IDatabaseObject.GetLastInsertPrimaryKey(string tableName)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        object IDatabaseObject.GetLastInsertPrimaryKey(string schemaName, string tableName)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        string IDatabaseObject.SafeString(string stringToMakeDatabaseSafe)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        ConstructedQuery IDatabaseObject.CreateSelectQuery(string tableName)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        ConstructedQuery IDatabaseObject.CreateSelectQuery(string schemaName, string tableName)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        bool IDatabaseObject.IsActive => throw new NotImplementedException();

        [ExcludeFromCodeCoverage]
        ConstructedQuery IDatabaseObject.CreateSelectQuery(string tableName, Dictionary<string, object> andClause)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        ConstructedQuery IDatabaseObject.CreateSelectQuery(string schemaName, string tableName, Dictionary<string, object> andClause)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        ConstructedQuery IDatabaseObject.CreateSelectQuery(string tableName, IEnumerable<string> columns)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        ConstructedQuery IDatabaseObject.CreateSelectQuery(string schemaName, string tableName, IEnumerable<string> columns)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        ConstructedQuery IDatabaseObject.CreateSelectQuery(string tableName, IEnumerable<string> columns, Dictionary<string, object> andClause)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        ConstructedQuery IDatabaseObject.CreateSelectQuery(string schemaName, string tableName, IEnumerable<string> columns, Dictionary<string, object> andClause)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        ConstructedQuery IDatabaseObject.CreateInsertQuery(string tableName, Dictionary<string, object> columnsAndValues)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        ConstructedQuery IDatabaseObject.CreateInsertQuery(string schemaName, string tableName, Dictionary<string, object> columnsAndValues)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        ConstructedQuery IDatabaseObject.CreateUpdateQuery(string tableName, Dictionary<string, object> columnsAndValues)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        ConstructedQuery IDatabaseObject.CreateUpdateQuery(string schemaName, string tableName, Dictionary<string, object> columnsAndValues)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        ConstructedQuery IDatabaseObject.CreateUpdateQuery(string tableName, Dictionary<string, object> columnsAndValues, Dictionary<string, object> andClause)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        ConstructedQuery IDatabaseObject.CreateUpdateQuery(string schemaName, string tableName, Dictionary<string, object> columnsAndValues, Dictionary<string, object> andClause)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        ConstructedQuery IDatabaseObject.CreateDeletionQuery(string tableName)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        ConstructedQuery IDatabaseObject.CreateDeletionQuery(string schemaName, string tableName)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        ConstructedQuery IDatabaseObject.CreateDeletionQuery(string tableName, Dictionary<string, object> andClause)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        ConstructedQuery IDatabaseObject.CreateDeletionQuery(string schemaName, string tableName, Dictionary<string, object> andClause)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        string IDatabaseObject.GetLastInsertPrimaryKeyQuery(string tableName)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        string IDatabaseObject.GetLastInsertPrimaryKeyQuery(string schemaName, string tableName)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        void IDatabaseObject.CreateTable(TableMapper table)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        void IDatabaseObject.RebuildConnection()
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        bool IDatabaseObject.CheckIfTableExists(string tableName)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        bool IDatabaseObject.CheckIfTableExists(string schemaName, string tableName)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        IDatabaseObject IDatabaseObject.CloneConnection()
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        System.Exception IDatabaseObject.LastError => throw new NotImplementedException();

        [ExcludeFromCodeCoverage]
        object System.ICloneable.Clone()
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        void System.IDisposable.Dispose()
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public DateTime GetSqlMinDate => throw new NotImplementedException();

        public LordenixCore Core => core;

        [ExcludeFromCodeCoverage]
        public System.Data.DataTable FillTable(System.Data.SqlClient.SqlCommand sqlCommand)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public System.Threading.Tasks.Task<DataTable> FillTableAsync(string query, Dictionary<string, object> data)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public System.Threading.Tasks.Task<DataTable> FillTableAsync(ConstructedQuery query)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public System.Threading.Tasks.Task<DataTable> FillTableAsync(System.Data.SqlClient.SqlCommand sqlCommand)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public System.Threading.Tasks.Task RunAsync(string query)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public System.Threading.Tasks.Task RunAsync(string query, Dictionary<string, object> data)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public System.Threading.Tasks.Task RunAsync(ConstructedQuery query)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public System.Threading.Tasks.Task<T> RunScalarAsync<T>(string query, Dictionary<string, object> data = null)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public System.Threading.Tasks.Task<object> RunScalarAsync(string query, Dictionary<string, object> data = null)
        {
            throw new NotImplementedException();
        }

        [ExcludeFromCodeCoverage]
        public System.Threading.Tasks.Task CreateTableAsync(TableMapper table)
        {
            throw new NotImplementedException();
        }
    }
}
