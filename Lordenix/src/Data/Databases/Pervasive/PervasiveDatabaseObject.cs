namespace Lordenix.Data.Databases.Pervasive
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OleDb;
    using System.Linq;

    /// <summary>
    /// Pervasive Database connection object.  
    /// </summary>
    public class PervasiveDatabaseObject : IDatabaseObject, ICloneable, IDisposable
    {
        /// <summary>
        /// Core object instance.
        /// </summary>
        private readonly LordenixCore core;

        /// <summary>
        /// Database name.
        /// </summary>
        private readonly string databaseName;

        /// <summary>
        /// Connection Settings object.
        /// </summary>
        private readonly PervasiveDatabaseConnection connectionSettings;

        /// <summary>
        /// Database connection instance.
        /// </summary>
        private OleDbConnection connection;

        /// <summary>
        /// Stores the last exception;
        /// </summary>
        private Exception lastExcpetion;

        /// <summary>
        /// Initializes a new instance of the <see cref="PervasiveDatabaseObject"/> class.
        /// </summary>
        /// <param name="core">Core reference.</param>
        /// <param name="name">Name of the database.</param>
        /// <param name="connection">Connection settings.</param>
        public PervasiveDatabaseObject(LordenixCore core, string name, PervasiveDatabaseConnection connection)
        {
            this.databaseName = name;
            this.connectionSettings = connection;
            this.core = core;

            this.InitConnection();
        }

        /// <summary>
        /// Gets database name.
        /// </summary>
        public string DatabaseName 
        {
            get
            {
                return this.databaseName;
            }            
        }

        /// <summary>
        /// Gets connection settings.
        /// </summary>
        public IDatabaseConnection Connection
        {
            get
            {
                return this.connectionSettings;
            }
        }

        /// <summary>
        /// Gets last error.
        /// </summary>
        public Exception LastError
        {
            get { return this.lastExcpetion; }
        }

        /// <summary>
        /// Gets the core instance.
        /// </summary>
        public LordenixCore Core
        {
            get { return this.core; }
        }

        /// <summary>
        /// Open and Close connection to verify if you are able to connect to the database.
        /// </summary>
        /// <returns>True if able to connect, otherwise it returns false.</returns>
        public bool TestDatabase()
        {
            try
            {
                this.OpenConnection();
                return true;
            }
            catch (Exception ex)
            {
                this.lastExcpetion = ex;
                return false;
            }
            finally
            {
                this.CloseConnection();
            }
        }

        /// <summary>
        /// Fills datatable with values.
        /// </summary>
        /// <param name="query">Query to run to get the array.</param>
        /// <returns>DataTable containing results.</returns>
        public DataTable FillTable(string query)
        {
            return this.FillTable(query, null);
        }

        /// <summary>
        /// Clones the connection.
        /// </summary>
        /// <returns>A cloned DB connection.</returns>
        public IDatabaseObject CloneConnection()
        {
            return new PervasiveDatabaseObject(this.core, "ClonedDatabase", this.Connection as PervasiveDatabaseConnection);
        }

        /// <summary>
        /// Fills datatable with values.
        /// </summary>
        /// <param name="query">Query to run to get the array.</param>
        /// <param name="data">Key values of query to substitute the query.</param>
        /// <returns>DataTable containing results.</returns>
        public DataTable FillTable(string query, Dictionary<string, object> data)
        {
            OleDbDataAdapter adaptor = new OleDbDataAdapter(query, this.connection);
            DataTable fillingTable = new DataTable();

            if (data != null)
            {
                foreach (var item in data)
                {
                    adaptor.SelectCommand.Parameters.AddWithValue(item.Key, item.Value ?? DBNull.Value);
                }
            }

            try
            {
                adaptor.Fill(fillingTable);
            }
            catch (Exception ex)
            {
                throw new LordenixDatabaseException(this.Connection, ex, "Failed to execute query", query, data);
            }

            return fillingTable;
        }

        /// <summary>
        /// Fills datatable with values.
        /// </summary>
        /// <param name="query">Query to run to get the array.</param>
        /// <returns>DataTable containing results.</returns>
        public DataTable FillTable(ConstructedQuery query)
        {
            return this.FillTable(query.Query, query.Values);
        }

        /// <summary>
        /// Adds to an existing data table.
        /// </summary>
        /// <param name="query">Query to run to get the array.</param>
        /// <param name="tableToAppendData">Table to add data too.</param>
        public void AppendToTable(string query, DataTable tableToAppendData)
        {
            this.AppendToTable(query, tableToAppendData, null);
        }

        /// <summary>
        /// Adds to an existing data table.
        /// </summary>
        /// <param name="query">Query to run to get the array.</param>
        /// <param name="tableToAppendData">Table to add data too.</param>
        /// <param name="data">Key values of query to substitute the query.</param>
        public void AppendToTable(string query, DataTable tableToAppendData, Dictionary<string, object> data)
        {
            OleDbDataAdapter adaptor = new OleDbDataAdapter(query, this.connection);

            try
            {
                adaptor.Fill(tableToAppendData);
            }
            catch (Exception ex)
            {
                throw new LordenixDatabaseException(this.Connection, ex, "Failed to execute query", query, data);
            }
        }

        /// <summary>
        /// Adds to an existing data table.
        /// </summary>
        /// <param name="query">Query to run to get the array.</param>
        /// <param name="tableToAppendData">Table to add data too.</param>
        public void AppendToTable(ConstructedQuery query, DataTable tableToAppendData)
        {
            this.AppendToTable(query.Query, tableToAppendData, query.Values);
        }

        /// <summary>
        /// Runs the specified query.
        /// </summary>
        /// <param name="query">Query to execute.</param>
        public void Run(string query)
        {
            this.Run(query, null);
        }

        /// <summary>
        /// Runs the specified query.
        /// </summary>
        /// <param name="query">Query to execute.</param>
        /// <param name="data">Key Values for the query.</param>
        public void Run(string query, Dictionary<string, object> data)
        {
            OleDbCommand command = new OleDbCommand(query, this.connection);

            try
            {
                if (data != null)
                {
                    foreach (var item in data)
                    {
                        command.Parameters.AddWithValue(item.Key, item.Value ?? DBNull.Value);
                    }
                }

                this.OpenConnection();
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                this.lastExcpetion = ex;
                throw new LordenixDatabaseException(this.Connection, ex, "Failed to execute query", query, data);
            }
            finally
            {
                this.CloseConnection();
            }            
        }

        /// <summary>
        /// Runs the specified query.
        /// </summary>
        /// <param name="query">Query to execute.</param>
        public void Run(ConstructedQuery query)
        {
            this.Run(query.Query, query.Values);
        }

        /// <summary>
        /// Runs a scalar.
        /// </summary>
        /// <typeparam name="T">Type to be returned.</typeparam>
        /// <param name="query">Query to be processed.</param>
        /// <returns>Response of specified type.</returns>
        public T RunScalar<T>(string query)
        {
            return (T)this.RunScalar(query, null);
        }

        /// <summary>
        /// Runs a scalar.
        /// </summary>
        /// <typeparam name="T">Type to be returned.</typeparam>
        /// <param name="query">Query to be processed.</param>
        /// <param name="data">Key values for the query to be replaced on.</param>
        /// <returns>
        /// Response of specified type.
        /// </returns>
        public T RunScalar<T>(string query, Dictionary<string, object> data)
        {
            return (T)this.RunScalar(query, data);
        }

        /// <summary>
        /// Runs a specific query that returns a single value.
        /// </summary>
        /// <param name="query">A query to execute against the database.</param>
        /// <returns>A single value.</returns>
        public object RunScalar(string query)
        {
            return this.RunScalar(query, null);
        }

        /// <summary>
        /// Runs a specific query that returns a single value.
        /// </summary>
        /// <param name="query">A query to execute against the database.</param>
        /// <param name="data">Loads of key values for the query.</param>
        /// <returns>A single value.</returns>
        public object RunScalar(string query, Dictionary<string, object> data)
        {
            OleDbCommand command = new OleDbCommand(query, this.connection);

            try
            {
                this.OpenConnection();
                return command.ExecuteScalar();
            }
            catch (Exception ex)
            {
                this.lastExcpetion = ex;
                throw new LordenixDatabaseException(this.Connection, ex, "Failed to execute query", query, data);
            }
            finally
            {
                this.CloseConnection();
            }
        }

        /// <summary>
        /// Escapes single quotes in a string.
        /// </summary>
        /// <param name = "stringToMakeDatabaseSafe">String to make SQL injection safe.</param>
        /// <returns>
        /// SQLi Safe String.
        /// </returns>
        public string SafeString(string stringToMakeDatabaseSafe)
        {
            return System.Text.RegularExpressions.Regex.Replace(stringToMakeDatabaseSafe, "'", "''");
        }

        /// <summary>
        /// Builds up a select query.
        /// </summary>
        /// <param name="tableName">Table name to select from.</param>
        /// <returns>
        /// Select query constructed.
        /// </returns>
        public ConstructedQuery CreateSelectQuery(string tableName)
        {
            return this.CreateSelectQuery("dbo", tableName, null, null);
        }

        /// <summary>
        /// Builds up a select query.
        /// </summary>
        /// <param name="schemaName">Schema name to select from.</param>
        /// <param name="tableName">Table name to select from.</param>
        /// <returns>
        /// Select query constructed.
        /// </returns>
        public ConstructedQuery CreateSelectQuery(string schemaName, string tableName)
        {
            return this.CreateSelectQuery(schemaName, tableName, null, null);
        }

        /// <summary>
        /// Builds up a select query.
        /// </summary>
        /// <param name="tableName">Table name to select from.</param>
        /// <param name="andClause">And where statements.</param>
        /// <returns>
        /// Select query constructed.
        /// </returns>
        public ConstructedQuery CreateSelectQuery(string tableName, Dictionary<string, object> andClause)
        {
            return this.CreateSelectQuery("dbo", tableName, null, andClause);
        }

        /// <summary>
        /// Builds up a select query.
        /// </summary>
        /// <param name="schemaName">Schema name to select from.</param>
        /// <param name="tableName">Table name to select from.</param>
        /// <param name="andClause">And where statements.</param>
        /// <returns>
        /// Select query constructed.
        /// </returns>
        public ConstructedQuery CreateSelectQuery(string schemaName, string tableName, Dictionary<string, object> andClause)
        {
            return this.CreateSelectQuery(schemaName, tableName, null, andClause);
        }

        /// <summary>
        /// Builds up a select query.
        /// </summary>
        /// <param name="tableName">Table name to select from.</param>
        /// <param name="columns">Columns to select.</param>
        /// <returns>
        /// Select query constructed.
        /// </returns>
        public ConstructedQuery CreateSelectQuery(string tableName, IEnumerable<string> columns)
        {
            return this.CreateSelectQuery("dbo", tableName, columns, null);
        }

        /// <summary>
        /// Builds up a select query.
        /// </summary>
        /// <param name="schemaName">Schema name to select from.</param>
        /// <param name="tableName">Table name to select from.</param>
        /// <param name="columns">Columns to select.</param>
        /// <returns>
        /// Select query constructed.
        /// </returns>
        public ConstructedQuery CreateSelectQuery(string schemaName, string tableName, IEnumerable<string> columns)
        {
            return this.CreateSelectQuery(schemaName, tableName, columns, null);
        }

        /// <summary>
        /// Builds up a select query.
        /// </summary>
        /// <param name="tableName">Table name to select from.</param>
        /// <param name="columns">Columns to select.</param>
        /// <param name="andClause">And where statements.</param>
        /// <returns>
        /// Select query constructed.
        /// </returns>
        public ConstructedQuery CreateSelectQuery(string tableName, IEnumerable<string> columns, Dictionary<string, object> andClause)
        {
            return this.CreateSelectQuery("dbo", tableName, columns, andClause);
        }

        /// <summary>
        /// Builds up a select query.
        /// </summary>
        /// <param name="schemaName">Schema name to select from.</param>
        /// <param name="tableName">Table name to select from.</param>
        /// <param name="columns">Columns to select.</param>
        /// <param name="andClause">And where statements.</param>
        /// <returns>
        /// Select query constructed.
        /// </returns>
        public ConstructedQuery CreateSelectQuery(string schemaName, string tableName, IEnumerable<string> columns, Dictionary<string, object> andClause)
        {
            ConstructedQuery query = new ConstructedQuery();

            System.Text.StringBuilder construct = new System.Text.StringBuilder();
            construct.Append(" select ");

            if (columns == null || !columns.Any())
            {
                construct.Append(" * ");
            }
            else
            {
                System.Text.StringBuilder columnsQ = new System.Text.StringBuilder();
                foreach (string item in columns)
                {
                    columnsQ.Append(", " + item);
                }

                construct.Append(columnsQ.ToString().Substring(2));
            }

            construct.Append(" from ");
            construct.Append(schemaName);
            construct.Append(".");
            construct.Append(tableName);

            if (andClause != null && andClause.Count > 0)
            {
                construct.Append(" where ");
                string separator = string.Empty;
                foreach (var andItem in andClause)
                {
                    string valueKeyItem = "@Condition" + andItem.Key;

                    construct.Append(separator);
                    separator = " and ";
                    construct.Append(andItem.Key);
                    construct.Append(" = ");
                    construct.Append(valueKeyItem);

                    query.Values.Add(valueKeyItem, andItem.Value);
                }
            }

            construct.Append(";");
            query.Query = construct.ToString();

            return query;
        }

        /// <summary>
        /// Builds up a insert query.
        /// </summary>
        /// <param name="tableName">Table name to insert on.</param>
        /// <param name="columnsAndValues">All insert columns and values.</param>
        /// <returns>
        /// Insert query parts.
        /// </returns>
        public ConstructedQuery CreateInsertQuery(string tableName, Dictionary<string, object> columnsAndValues)
        {
            return this.CreateInsertQuery("dbo", tableName, columnsAndValues);
        }

        /// <summary>
        /// Builds up a insert query.
        /// </summary>
        /// <param name="schemaName">Schema name to insert on.</param>
        /// <param name="tableName">Table name to insert on.</param>
        /// <param name="columnsAndValues">All insert columns and values.</param>
        /// <returns>
        /// Insert query parts.
        /// </returns>
        public ConstructedQuery CreateInsertQuery(string schemaName, string tableName, Dictionary<string, object> columnsAndValues)
        {
            if (columnsAndValues == null)
            {
                throw new ArgumentNullException("columnsAndValues");
            }

            if (!columnsAndValues.Any())
            {
                throw new LordenixDatabaseException("You cannot insert a record without values.");
            }

            var result = new ConstructedQuery()
            {
                Query = string.Format("insert into {0}.{1} {2}", schemaName, tableName, this.BuildInsertColumns(columnsAndValues))
            };

            return result;
        }

        /// <summary>
        /// Builds up a update query.
        /// </summary>
        /// <param name="tableName">Table name to update on.</param>
        /// <param name="columnsAndValues">All update columns and values.</param>
        /// <param name="andClause">Anded wheres.</param>
        /// <returns>
        /// Update query parts.
        /// </returns>
        public ConstructedQuery CreateUpdateQuery(string tableName, Dictionary<string, object> columnsAndValues, Dictionary<string, object> andClause)
        {
            return this.CreateUpdateQuery("dbo", tableName, columnsAndValues, andClause);
        }

        /// <summary>
        /// Builds up a update query.
        /// </summary>
        /// <param name="schemaName">Schema name to update on.</param>
        /// <param name="tableName">Table name to update on.</param>
        /// <param name="columnsAndValues">All update columns and values.</param>
        /// <param name="andClause">Anded wheres.</param>
        /// <returns>
        /// Update query parts.
        /// </returns>
        public ConstructedQuery CreateUpdateQuery(string schemaName, string tableName, Dictionary<string, object> columnsAndValues, Dictionary<string, object> andClause)
        {            
            ConstructedQuery query = new ConstructedQuery();

            query.Query = string.Format("UPDATE {0}.{1} {2} {3}", schemaName, tableName, this.BuildUpdatePart(columnsAndValues), this.BuildWherePart(andClause));
            
            return query;
        }

        /// <summary>
        /// Builds up a deletion query.
        /// </summary>
        /// <param name="tableName">Table name to update on.</param>
        /// <returns>
        /// Deletion query parts.
        /// </returns>
        public ConstructedQuery CreateDeletionQuery(string tableName)
        {
            return this.CreateDeletionQuery("dbo", tableName, null);
        }

        /// <summary>
        /// Builds up a deletion query.
        /// </summary>
        /// <param name="schemaName">Schema name to delete on.</param>
        /// <param name="tableName">Table name to update on.</param>
        /// <returns>
        /// Deletion query parts.
        /// </returns>
        public ConstructedQuery CreateDeletionQuery(string schemaName, string tableName)
        {
            return this.CreateDeletionQuery(schemaName, tableName, null);
        }

        /// <summary>
        /// Builds up a deletion query.
        /// </summary>
        /// <param name="tableName">Table name to update on.</param>
        /// <param name="andClause">Anded wheres.</param>
        /// <returns>
        /// Deletion query parts.
        /// </returns>
        public ConstructedQuery CreateDeletionQuery(string tableName, Dictionary<string, object> andClause)
        {
            return this.CreateDeletionQuery("dbo", tableName, andClause);
        }

        /// <summary>
        /// Builds up a deletion query.
        /// </summary>
        /// <param name="schemaName">Schema name to select from.</param>
        /// <param name="tableName">Table name to update on.</param>
        /// <param name="andClause">Anded wheres.</param>
        /// <returns>
        /// Deletion query parts.
        /// </returns>
        public ConstructedQuery CreateDeletionQuery(string schemaName, string tableName, Dictionary<string, object> andClause)
        {
            ConstructedQuery query = new ConstructedQuery();

            System.Text.StringBuilder construct = new System.Text.StringBuilder();

            construct.Append("delete from ");
            construct.Append(schemaName);
            construct.Append(".");
            construct.Append(tableName);

            if (andClause != null && andClause.Count > 0)
            {
                construct.Append(" where ");
                string separator = string.Empty;
                foreach (var andItem in andClause)
                {
                    string valueKeyItem = "@Condition" + andItem.Key;

                    construct.Append(separator);
                    separator = " and ";
                    construct.Append(andItem.Key);
                    construct.Append(" = ");
                    construct.Append(valueKeyItem);

                    query.Values.Add(valueKeyItem, andItem.Value);
                }
            }

            construct.Append(";");
            query.Query = construct.ToString();

            return query;
        }

        /// <summary>
        /// Rebuilds the database connection.
        /// </summary>
        public void RebuildConnection()
        {
            int max = 5;
            for (int i = 0; i < max; i++)
            {
                try
                {
                    this.OpenConnection();
                    return;
                }
                catch (Exception ex)
                {
                    this.lastExcpetion = ex;
                    if (i == max - 1)
                    {
                        throw new LordenixDatabaseException(this.Connection, ex, "Failed to reconnect after " + max + " attempts.", null, null);
                    }
                }
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            if (this.connection != null)
            {
                this.CloseConnection();
                this.connection.Dispose();
            }
        }

        /// <summary>
        /// Opens the connection.
        /// </summary>
        private void OpenConnection()
        {
            this.connection.Open();
        }

        /// <summary>
        /// Closes the connection.
        /// </summary>
        private void CloseConnection()
        {
            if (this.connection.State != System.Data.ConnectionState.Closed && this.connection.State != System.Data.ConnectionState.Broken)
            {
                this.connection.Close();
            }
        }

        /// <summary>
        /// Builds the set clause for updating.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>Set clause string.</returns>
        private string BuildUpdatePart(Dictionary<string, object> values)
        {
            string baseItem = "{0} = {1}";
            List<string> builtItems = new List<string>();

            foreach (var item in values)
            {
                string value = string.Empty;

                if (item.Value != null)
                {
                    if (item.Value is string)
                    {
                        value = string.Format("'{0}'", this.SafeString(item.Value.ToString()));
                    }
                    else if (item.Value is DateTime)
                    {
                        value = string.Format("'{0:yyyy-MM-dd}'", item.Value);
                    }
                    else if (item.Value is bool)
                    {
                        value = string.Format("'{0}'", ((bool)item.Value) == true ? "1" : "0");
                    }
                    else
                    {
                        value = this.SafeString(Convert.ToString(item.Value, System.Globalization.CultureInfo.InvariantCulture));
                    }

                    builtItems.Add(string.Format(baseItem, "\"" + item.Key + "\"", value));
                }
            }

            return " SET " + string.Join(",", builtItems.ToArray());
        }

        /// <summary>
        /// Builds the where clauses for updating and selecting.
        /// </summary>
        /// <param name="clause">The clause.</param>
        /// <returns>Where clause string.</returns>
        private string BuildWherePart(Dictionary<string, object> clause)
        {
            string baseItem = "{0} = {1}";
            List<string> builtItems = new List<string>();

            foreach (var item in clause)
            {
                if (item.Value == null)
                {
                    throw new LordenixDatabaseException("Item was null: " + item.Key);
                }

                string value = string.Empty;         

                if (item.Value is string)
                {
                    value = string.Format("'{0}'", this.SafeString(item.Value.ToString()));
                }
                else if (item.Value is DateTime)
                {
                    value = string.Format("'{0:yyyy-MM-dd}'", item.Value);
                }
                else if (item.Value is bool)
                {
                    value = string.Format("'{0}'", ((bool)item.Value) == true ? "1" : "0");
                }
                else
                {
                    value = this.SafeString(item.Value.ToString());
                }

                builtItems.Add(string.Format(baseItem, "\"" + item.Key + "\"", value));
            }

            return " WHERE " + string.Join(" AND ", builtItems.ToArray());
        }

        /// <summary>
        /// Builds the insert columns.
        /// </summary>
        /// <param name="insertValues">The insert values.</param>
        /// <returns>Insert part.</returns>
        private string BuildInsertColumns(IDictionary<string, object> insertValues)
        {
            if (insertValues == null)
            {
                throw new ArgumentNullException("insertValues");
            }

            if (insertValues.Count == 0)
            {
                throw new LordenixDatabaseException("No values to insert.");
            }

            List<string> columns = new List<string>();
            List<string> values = new List<string>();

            foreach (var item in insertValues)
            {
                if (item.Value != null)
                {
                    columns.Add("\"" + item.Key + "\"");

                    if (item.Value is string)
                    {
                        values.Add(string.Format("'{0}'", this.SafeString(item.Value.ToString())));
                    }
                    else if (item.Value is DateTime)
                    {
                        values.Add(string.Format("'{0:yyyy-MM-dd}'", item.Value));
                    }
                    else if (item.Value is bool)
                    {
                        values.Add(string.Format("'{0}'", ((bool)item.Value) == true ? "1" : "0"));
                    }
                    else
                    {
                        values.Add(this.SafeString(item.Value.ToString()));
                    }
                }
            }

            return string.Format(" ({0}) VALUES ({1});", string.Join(", ", columns.ToArray()), string.Join(", ", values.ToArray()));
        }

        /// <summary>
        /// Initializes the connection.
        /// </summary>
        private void InitConnection()
        {
            this.connection = new OleDbConnection(this.connectionSettings.GetConnectionString());
        }
    }
}
