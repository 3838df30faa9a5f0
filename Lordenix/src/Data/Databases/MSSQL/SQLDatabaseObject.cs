using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Lordenix.Data.Databases.LordenixDataProtocol;
using Lordenix.Data.Databases.DatabaseCreation;

namespace Lordenix.Data.Databases.MSSQL
{
	/// <summary>
	/// The main database interface. Handles all connections to a database. That being said, it is used in almost all places for querying.
	/// </summary>
	[System.Obsolete("Please use the SQLDatabaseObjectParallel instead.", true)]
	public class SQLDatabaseObject : IDatabaseObject, System.ICloneable, System.IDisposable
	{
		private readonly LordenixCore core;
		private readonly string databaseName;
		private bool isActive;
		private SqlConnection baseConnection;

		/// <summary>
		/// Constructor for empty database object - should be the most used.
		/// </summary>
		/// <param name="core">The lordenix core to which this database object should be attached to. This also affects logging.</param>
		/// <param name="databaseName">The name of the database in question. This is an internal identifier to use for core.Database</param>
		[ExcludeFromCodeCoverage]
		public SQLDatabaseObject(LordenixCore core, string databaseName)
		{
			// No connection is built here. The first query builds one from SQLConnection through
			// TestInstance, so SQLConnection has to be assigned before any call.
			this.core = core;
			this.databaseName = databaseName;
		}

		/// <summary>
		/// Constructor for database connection built by the configuration utility - should be the most common of the populated constructors.
		/// </summary>
		/// <param name="core">The lordenix core to which this database object should be attached to. This also affects logging.</param>
		/// <param name="databaseName">The name of the database in question. This is an internal identifier to use for core.Database</param>
		/// <param name="connection">The connection string as an object</param>
		[ExcludeFromCodeCoverage]
		public SQLDatabaseObject(LordenixCore core, string databaseName, SqlDatabaseConnection connection)
		{
			this.core = core;
			this.databaseName = databaseName;
			SQLConnection = connection;
			// This constructor validates the connection settings and throws ApplicationException
			// if they are invalid.
			RebuildConnection();
		}

		/// <summary>
		/// Constructor for database connection built manually.
		/// </summary>
		/// <param name="core">The lordenix core to which this database object should be attached to. This also affects logging.</param>
		/// <param name="databaseName">The name of the database in question. This is an internal identifier to use for core.Database</param>
		/// <param name="server">The server to connect to</param>
		/// <param name="database">The database to connect to</param>
		[ExcludeFromCodeCoverage]
		public SQLDatabaseObject(LordenixCore core, string databaseName, string server, string database)
		{
			this.core = core;
			this.databaseName = databaseName;
			SQLConnection = new SqlDatabaseConnection(database, server);
			RebuildConnection();
		}

		/// <summary>
		/// Constructor for database connection built manually.
		/// </summary>
		/// <param name="core">The lordenix core to which this database object should be attached to. This also affects logging.</param>
		/// <param name="databaseName">The name of the database in question. This is an internal identifier to use for core.Database</param>
		/// <param name="server">The server to connect to</param>
		/// <param name="database">The database to connect to</param>
		/// <param name="username">The username, if using SQL Server authentication - this is NOT recommended. Could be a security risk.</param>
		/// <param name="password">The password, if using SQL Server authentication. The pasword is not stored, and is also not persisted in the Database Connection object.</param>
		[ExcludeFromCodeCoverage]
		public SQLDatabaseObject(LordenixCore core, string databaseName, string server, string database, string username, string password)
		{
			this.core = core;
			this.databaseName = databaseName;
			SQLConnection = new SqlDatabaseConnection(database, server, username, password);
			RebuildConnection();
		}

		/// <summary>
		/// the deconstructor to clean up whatever is left of the SQL Connection.
		/// </summary>
		~SQLDatabaseObject()
		{
			// The finalizer and an explicit Dispose may both run. ClearConnection tolerates this
			// because it checks the field for null.
			Dispose();
		}

		/// <summary>
		/// The specified database name. This name is only used internally, and should never show up in communication with the database or customer.
		/// </summary>
		public string DatabaseName => databaseName;

		/// <summary>
		/// last known error - primarialy used for debugging purposes.
		/// </summary>
		public System.Exception LastError { get; set; }

		/// <summary>
		/// The connection specified by the configuration utility or constructor.
		/// </summary>
		public IDatabaseConnection Connection => SQLConnection;

		/// <summary>
		/// The sql connection specified by the configuration utility or constructor.
		/// </summary>
		public SqlDatabaseConnection SQLConnection { get; set; }

		/// <summary>
		/// Specifies if the database has already been tested via this object - contains a fast-fail, in case the Run, RunScaler or FillTable methods are called before the database exists
		/// </summary>
		public bool IsActive => isActive;

		/// <summary>
		/// Tests the connection to the database.
		/// </summary>
		/// <returns>Whether or not the database could be opened and closed without any exceptions</returns>
		public bool TestDatabase()
		{
			// TestInstance sits outside the try, so a missing connection still throws. Only
			// failures from Open and Close are turned into false.
			TestInstance();
			try
			{
				// This checks only that a connection can be opened, not that any expected tables
				// exist.
				baseConnection.Open();
				baseConnection.Close();
				return true;
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		#region Database creation methods.

		/// <summary>
		/// Not available for SQL Server - will throw <see cref="System.NotSupportedException" /> if called.
		/// </summary>
		/// <param name="databaseName">The name of the database to create</param>
		[ExcludeFromCodeCoverage]
		public void CreateDatabase(string databaseName)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Creates a table from the passed in database table.
		/// </summary>
		/// <param name="table">The database table object to create the table from</param>
		public void CreateTable(TableMapper table)
		{
			TableCreator.CreateTable(this, table);
		}

		/// <summary>
		/// Checks and creates dbo views - see the adaptors or the Views.cs file for creationSQL examples.
		/// </summary>
		/// <param name="viewNamesAndCreationScript">Dictionary of ViewName, CreationSQL pairs. ViewName should be one specific view name which needs to be created. If that name does not exist, CreationSQL is attempted to be run.</param>
		/// <returns>Whether or not any new views were created.</returns>
		public bool CheckandCreateDatabaseViews(Dictionary<string, string> viewNamesAndCreationScript)
		{
			return CheckandCreateDatabaseViews("dbo", viewNamesAndCreationScript);
		}

		/// <summary>
		/// Checks and creates dbo views - see the adaptors or the Views.cs file for creationSQL examples.
		/// </summary>
		/// <param name="schemaName">The SQL schema name to create the views in.</param>
		/// <param name="viewNamesAndCreationScript">Dictionary of ViewName, CreationSQL pairs. ViewName should be one specific view name which needs to be created. If that name does not exist, CreationSQL is attempted to be run.</param>
		/// <returns>Whether or not any new views were created.</returns>
		public bool CheckandCreateDatabaseViews(string schemaName, Dictionary<string, string> viewNamesAndCreationScript)
		{
			TestInstance();
			var result = false;
			foreach (var script in viewNamesAndCreationScript)
			{
				// Any sys.objects entry with this name in the schema counts as existing, whatever
				// its type. A table or procedure with the view's name therefore skips the creation
				// script.
				var query = @"SELECT * FROM sys.objects func
							left join sys.schemas scheme on scheme.schema_id = func.schema_id
							where func.name = @View
							and scheme.name = @Scheme";
				try
				{
					// A failure on one entry aborts the remaining entries, while objects created
					// by earlier entries stay in place. The result is true as soon as any script
					// ran.
					if (FillTable(query, new Dictionary<string, object> { { "@View", script.Key }, { "@Scheme", schemaName } }).Rows.Count == 0)
					{
						query = script.Value;
						// The script runs as one batch through ExecuteNonQuery. Scripts containing
						// "GO" separators fail, because GO is a client-side separator, not T-SQL.
						Run(query);
						result = true;
					}
				}
				catch (System.Exception ex)
				{
					throw new LordenixDatabaseException(Connection, ex, "CheckandCreateDatabaseViews resulted in error: \n Current table = "
						+ script.Key +
						" \n Current CreationSQL = " + script.Value);
				}
			}
			return result;
		}

		/// <summary>
		/// Checks and creates new tables
		/// </summary>
		/// <param name="tableNamesAndCreationScript">The pairs of tables and creation scripts. The first string is the table name, the second is the SQL required to create it in the table.</param>
		/// <returns>bool, whether any action was taken. A false indicates no issues, not that no action was required. If there is an error, it will return as true, but no database alterations will happen, as the createion script transaction failed. This boolean is only needed for admin purposes but contains very little, if any real importance.</returns>
		public bool CheckAndCreateDatabaseTables(Dictionary<string, string> tableNamesAndCreationScript)
		{
			return CheckAndCreateDatabaseTables("dbo", tableNamesAndCreationScript);
		}

		/// <summary>
		/// Checks and creates new tables
		/// </summary>
		/// <param name="schemaName">The SQL schema name to check nad create the tables in.</param>
		/// <param name="tableNamesAndCreationScript">The pairs of tables and creation scripts. The first string is the table name, the second is the SQL required to create it in the table.</param>
		/// <returns>bool, whether any action was taken. A false indicates no issues, not that no action was required. If there is an error, it will return as true, but no database alterations will happen, as the createion script transaction failed. This boolean is only needed for admin purposes but contains very little, if any real importance.</returns>
		public bool CheckAndCreateDatabaseTables(string schemaName, Dictionary<string, string> tableNamesAndCreationScript)
		{
			TestInstance();
			var result = false;
			foreach (var script in tableNamesAndCreationScript)
			{
				// INFORMATION_SCHEMA.TABLES lists views as well as base tables, so a view with the
				// table's name counts as an existing table.
				var query = string.Format(@"SELECT * FROM INFORMATION_SCHEMA.TABLES 
										   WHERE TABLE_NAME = @TableName
										   AND TABLE_SCHEMA = @SchemaName");
				try
				{
					if (FillTable(query, new Dictionary<string, object> { { "@TableName", script.Key }, { "@SchemaName", schemaName } }).Rows.Count == 0)
					{
						// The query variable is reused to hold the creation script, so the
						// exception message reports script.Value rather than this lookup.
						query = script.Value;
						Run(query);
						result = true;
					}
				}
				catch (System.Exception ex)
				{
					throw new LordenixDatabaseException(Connection, ex, "CheckandCreateDatabaseTables resulted in error: \n Current table = "
						+ script.Key +
						" \n Current CreationSQL = " + script.Value);
				}
			}
			return result;
		}

		/// <summary>
		/// Creates missing functions - see the adaptors or the StoredProcedures.cs file for creationSQL examples.
		/// </summary>
		/// <param name="scriptNamesAndCreationScript">Dictionary of ScriptName, CreationSQL pairs. ScriptName should be one specific function/script name which needs to be created. If that name does not exist, CreationSQL is attempted to be run.</param>
		/// <returns>Whether or not any new scripts were created.</returns>
		public bool CheckandCreateDatabaseFunctions(Dictionary<string, string> scriptNamesAndCreationScript)
		{
			return CheckandCreateDatabaseFunctions("dbo", scriptNamesAndCreationScript);
		}

		/// <summary>
		/// Creates missing functions - see the adaptors or the StoredProcedures.cs file for creationSQL examples.
		/// </summary>
		/// <param name="schemaName">The schema name.</param>
		/// <param name="scriptNamesAndCreationScript">Dictionary of ScriptName, CreationSQL pairs. ScriptName should be one specific function/script name which needs to be created. If that name does not exist, CreationSQL is attempted to be run.</param>
		/// <returns>Whether or not any new scripts were created.</returns>
		public bool CheckandCreateDatabaseFunctions(string schemaName, Dictionary<string, string> scriptNamesAndCreationScript)
		{
			TestInstance();
			var result = false;
			foreach (var script in scriptNamesAndCreationScript)
			{
				// This is the same existence rule as for views: any object type with the name in
				// the schema blocks creation.
				var query = @"SELECT * FROM sys.objects func
							left join sys.schemas scheme on scheme.schema_id = func.schema_id
							where func.name = @Function
							and scheme.name = @Scheme";
				try
				{
					if (FillTable(query, new Dictionary<string, object> { { "@Function", script.Key }, { "@Scheme", schemaName } }).Rows.Count == 0)
					{
						query = script.Value;
						Run(query);
						result = true;
					}
				}
				catch (System.Exception ex)
				{
					throw new LordenixDatabaseException(Connection, ex, "CheckandCreateDatabaseFunctions resulted in error: \n Current table = "
						 + script.Key +
						 " \n Current CreationSQL = " + script.Value);
				}
			}
			return result;
		}

		/// <summary>
		/// Creates missing stored procedures - see the adaptors or the StoredProcedures.cs file for creationSQL examples.
		/// </summary>
		/// <param name="procedureNamesAndCreationScript">Dictionary of ProcedureName, CreationSQL pairs. ProcedureName should be one specific sproc name which needs to be created. If that name does not exist, CreationSQL is attempted to be run.</param>
		/// <returns>Whether or not any new sprocs were created.</returns>
		public bool CheckandCreateDatabaseProcedures(Dictionary<string, string> procedureNamesAndCreationScript)
		{
			return CheckandCreateDatabaseProcedures("dbo", procedureNamesAndCreationScript);
		}

		/// <summary>
		/// Creates missing stored procedures - see the adaptors or the StoredProcedures.cs file for creationSQL examples.
		/// </summary>
		/// <param name="schemaName">The schema name.</param>
		/// <param name="procedureNamesAndCreationScript">Dictionary of ProcedureName, CreationSQL pairs. ProcedureName should be one specific sproc name which needs to be created. If that name does not exist, CreationSQL is attempted to be run.</param>
		/// <returns>Whether or not any new sprocs were created.</returns>
		public bool CheckandCreateDatabaseProcedures(string schemaName, Dictionary<string, string> procedureNamesAndCreationScript)
		{
			TestInstance();
			var result = false;
			foreach (var script in procedureNamesAndCreationScript)
			{
				// The same rule applies to procedures, so a function with the procedure's name
				// prevents the procedure from being created.
				var query = @"SELECT * FROM sys.objects func
							left join sys.schemas scheme on scheme.schema_id = func.schema_id
							where func.name = @Sproc
							and scheme.name = @Scheme";
				try
				{
					if (FillTable(query, new Dictionary<string, object> { { "@Sproc", script.Key }, { "@Scheme", schemaName } }).Rows.Count == 0)
					{
						query = script.Value;
						Run(query);
						result = true;
					}
				}
				catch (System.Exception ex)
				{
					throw new LordenixDatabaseException(Connection, ex, "CheckandCreateDatabaseProcedures resulted in error: \n Current table = "
						+ script.Key +
						" \n Current CreationSQL = " + script.Value);
				}
			}
			return result;
		}
		#endregion


		/// <summary>
		/// FillTable returns a DataTable with the output of SQL statement passed to it.
		/// </summary>
		/// <param name="query">SQL statement</param>
		/// <returns></returns>
		public DataTable FillTable(string query)
		{
			TestInstance();
			try
			{
				var result = new DataTable();
				// SqlDataAdapter opens a closed connection itself and closes it again, so no
				// OpenConnection or CloseConnection is needed here. No CommandTimeout is set, so
				// the adapter's default applies.
				using (var cmd = new SqlDataAdapter(query, baseConnection))
				{
					cmd.Fill(result);
					return result;
				}
			}
			catch (System.Exception ex)
			{
				throw new LordenixDatabaseException(Connection, ex, "Error executing query.", query);
			}
		}

		/// <summary>
		/// Determines if a table exists in the target database.
		/// Assumes default 'dbo' schema
		/// </summary>
		/// <param name="tableName">The name of the table to search for</param>
		/// <returns>table</returns>
		public bool CheckIfTableExists(string tableName)
		{
			return CheckIfTableExists("dbo", tableName);
		}

		/// <summary>
		/// Determines if a table exists in the target database.
		/// </summary>
		/// <param name="schemaName">The name of the schema of the table in question.</param>
		/// <param name="tableName">The name of the table to search for</param>
		/// <returns>table</returns>
		public bool CheckIfTableExists(string schemaName, string tableName)
		{
			string strCheck = @"SELECT * FROM INFORMATION_SCHEMA.TABLES 
								WHERE TABLE_NAME = @TableName AND TABLE_SCHEMA = @SchemaName;";

			// A null name is sent as DBNull, and "= NULL" matches nothing, so a null table or
			// schema name returns false rather than throwing.
			return this.FillTable(strCheck, new Dictionary<string, object> { { "@TableName", (object)tableName ?? System.DBNull.Value }, { "@SchemaName", (object)schemaName ?? System.DBNull.Value } }).Rows.Count > 0;
		}

		/// <summary>
		/// FillTable returns a DataTable with the output of SQL statement passed to it with optional data to insert into the table.
		/// Should use this instead of any of the SQL Injectable calls as it prevents SQL injections in the values.
		/// </summary>
		/// <param name="query">SQL statement</param>
		/// <param name="data">
		/// Data to insert into the query.
		/// Should look like: SELECT * FROM TABLENAME WHERE COLUMN = @Value1 AND COLUMN = @Value2';
		/// And... Dictionary key pairs would be: {{"@Value1": "BLAH"},{"@Value2": "BLAH"}}
		/// </param>
		/// <returns>The table that was created in the database</returns>
		public DataTable FillTable(string query, Dictionary<string, object> data)
		{
			TestInstance();
			try
			{
				var result = new DataTable();
				using (var cmd = new SqlDataAdapter(query, baseConnection))
				{
					// Parameter names must include the "@" prefix that the query uses. A key
					// absent from the query is ignored by SQL Server, while a placeholder with no
					// entry fails at execution.
					foreach (var kvp in data)
					{
						cmd.SelectCommand.Parameters.AddWithValue(kvp.Key, kvp.Value);
					}
					cmd.Fill(result);
				}
				return result;
			}
			catch (System.Exception ex)
			{
				throw new LordenixDatabaseException(Connection, ex, "Error executing query.", query, data);
			}
		}

		/// <summary>
		/// FillTable returns a DataTable with the output constructed query object.
		/// </summary>
		/// <param name="query">Constructed query object</param>
		/// <returns></returns>
		public DataTable FillTable(ConstructedQuery query)
		{
			// An empty or null value set routes to the unparameterized overload, so a query using
			// "@" placeholders must carry its values.
			if (query.Values != null && query.Values.Count > 0)
			{
				return FillTable(query.Query, query.Values);
			}
			else
			{
				return FillTable(query.Query);
			}
		}

		/// <summary>
		/// Attempts to append data to a table
		/// </summary>
		/// <param name="query">INSERT INTO {insert} INTO TOTABLE;</param>
		/// <param name="tableToAppendData"></param>
		public void AppendToTable(ConstructedQuery query, DataTable tableToAppendData)
		{
			// This follows the same routing rule as FillTable(ConstructedQuery).
			if (query.Values != null && query.Values.Count > 0)
			{
				AppendToTable(query.Query, tableToAppendData, query.Values);
			}
			else
			{
				AppendToTable(query.Query, tableToAppendData);
			}
		}

		/// <summary>
		/// Attempts to append data to a table
		/// </summary>
		/// <param name="query">INSERT INTO {insert} INTO TOTABLE;</param>
		/// <param name="tableToAppendData"></param>
		public void AppendToTable(string query, DataTable tableToAppendData)
		{
			TestInstance();
			try
			{
				using (var cmd = new SqlDataAdapter(query, baseConnection))
				{
					// Fill adds rows to the table that is passed in rather than replacing them.
					// Rows already present stay, and if the table has a primary key, matching rows
					// are updated in place.
					cmd.Fill(tableToAppendData);
				}
			}
			catch (System.Exception ex)
			{
				throw new LordenixDatabaseException(Connection, ex, "Error executing query.", query);
			}
		}

		/// <summary>
		/// Attempts to append data to a table with provided data.
		/// Should use this instead of any of the SQL Injectable calls as it prevents SQL injections in the values.
		/// 
		/// </summary>
		/// <param name="query">INSERT INTO {insert} INTO TOTABLE WHERE COLUMN = @Value1 AND COLUMN = @Value2;</param>
		/// <param name="tableToAppendData"></param>
		/// <param name="data">
		/// Data to insert into the query.
		/// Should look like: INSERT INTO {Insert} INTO TOTABLE WHERE COLUMN = @Value1 AND COLUMN = @Value2';
		/// And... Dictionary key pairs would be: {{"@Value1": "BLAH"},{"@Value2": "BLAH"}}
		/// </param>
		public void AppendToTable(string query, DataTable tableToAppendData, Dictionary<string, object> data)
		{
			TestInstance();
			try
			{
				using (var cmd = new SqlDataAdapter(query, baseConnection))
				{
					foreach (var kvp in data)
					{
						cmd.SelectCommand.Parameters.AddWithValue(kvp.Key, kvp.Value);
					}
					cmd.Fill(tableToAppendData);
				}
			}
			catch (System.Exception ex)
			{
				throw new LordenixDatabaseException(Connection, ex, "Error executing query.", query, data);
			}
		}

		/// <summary>
		/// Attempts to run the provided query.
		/// </summary>
		/// <param name="query">The SQL code to run. i.e. INSERT INTO BLAH ....</param>
		public void Run(string query)
		{
			TestInstance();
			try
			{
				using (var command = new SqlCommand(query, baseConnection))
				{
					// The command timeout reuses the connection's ConnectionTimeout setting. A
					// cast failure here, from a non-SQL connection object, is caught and wrapped
					// like any query error.
					command.CommandTimeout = ((SqlDatabaseConnection)Connection).ConnectionTimeout;
					OpenConnection();
					command.ExecuteNonQuery();
				}
			}
			catch (System.Exception ex)
			{
				throw new LordenixDatabaseException(Connection, ex, "Error executing query.", query);
			}
			finally
			{
				CloseConnection();
			}
		}

		/// <summary>
		/// Attempts to run the provided query.
		/// Should use this instead of any of the SQL Injectable calls as it prevents SQL injections in the values.
		/// </summary>
		/// <param name="query">The SQL code to run. i.e. INSERT INTO BLAH VALUES(@Value1, @Value2);</param>
		/// <param name="data">
		/// Data to insert into the query.
		/// Should look like: INSERT INTO TABLENAME VALUES(@Value1, @Value2);
		/// And... Dictionary key pairs would be: {{"@Value1": "BLAH"},{"@Value2": "BLAH"}}
		/// </param>
		public void Run(string query, Dictionary<string, object> data)
		{
			TestInstance();
			try
			{
				using (var command = new SqlCommand(query, baseConnection))
				{
					foreach (var kvp in data)
					{
						command.Parameters.AddWithValue(kvp.Key, kvp.Value);
					}
					command.CommandTimeout = ((SqlDatabaseConnection)Connection).ConnectionTimeout;
					OpenConnection();
					command.ExecuteNonQuery();
				}
			}
			catch (System.Exception ex)
			{
				throw new LordenixDatabaseException(Connection, ex, "Error executing query.", query, data);
			}
			finally
			{
				CloseConnection();
			}
		}

		/// <summary>
		/// Runs the specified query.
		/// </summary>
		/// <param name="query">The query as a generated object.</param>
		public void Run(ConstructedQuery query)
		{
			TestInstance();
			try
			{
				using (var command = new SqlCommand(query.Query, baseConnection))
				{
					// Values may be null here, unlike the dictionary overload, where a null data
					// argument throws before any SQL runs.
					if (query.Values != null && query.Values.Count > 0)
					{
						foreach (var kvp in query.Values)
						{
							command.Parameters.AddWithValue(kvp.Key, kvp.Value);
						}
					}
					command.CommandTimeout = ((SqlDatabaseConnection)Connection).ConnectionTimeout;
					OpenConnection();
					command.ExecuteNonQuery();
				}
			}
			catch (System.Exception ex)
			{
				throw new LordenixDatabaseException(Connection, ex, "Error executing query.", query.Query, query.Values);
			}
			finally
			{
				CloseConnection();
			}
		}

		/// <inheritdoc/>
		public IDatabaseTransaction CreateTransaction()
		{
			// The transaction wraps the SqlDatabaseConnection settings rather than baseConnection,
			// so it does not share this object's connection.
			return new SqlTransaction(SQLConnection);
		}

		/// <summary>
		/// Runs a given query and returns the value of the first column in the first row.
		/// </summary>
		/// <typeparam name="T">The expected data type of the output.</typeparam>
		/// <param name="query">The SQL code to run. i.e. SELECT VALUE FROM BLAH...</param>
		/// <returns>object</returns>
		public T RunScalar<T>(string query)
		{
			TestInstance();
			// This is declared outside the try so that the catch can report the type actually
			// returned.
			object output = null;
			try
			{
				using (var command = new SqlCommand(query, baseConnection))
				{
					command.CommandTimeout = ((SqlDatabaseConnection)Connection).ConnectionTimeout;
					OpenConnection();
					output = command.ExecuteScalar();
					// This is an unboxing cast, so T must match the column's CLR type exactly. An
					// int column read as long throws InvalidCastException, and DBNull or null
					// fails for value types. The catch block reports both the expected and the
					// actual type.
					return (T)output;
				}
			}
			catch (System.Exception ex)
			{
				throw new LordenixDatabaseException(Connection, ex, "RunScalar resulted in error: \n Expected Format = "
					+ typeof(T).ToString() +
					" \n Current Format: " + (output?.GetType().ToString() ?? "NULL") +
					" \n SQL = " + query);
			}
			finally
			{
				CloseConnection();
			}
		}

		/// <summary>
		/// Runs a given query and returns the value of the first column in the first row.
		/// Should use this instead of any of the SQL Injectable calls as it prevents SQL injections in the values.
		/// </summary>
		/// <typeparam name="T">The expected data type of the output.</typeparam>
		/// <param name="query">The SQL code to run. i.e. SELECT VALUE FROM TEST WHERE COLUMN = @value1 AND COLUMN = @value2'</param>
		/// <param name="data">
		/// Data to insert into the query.
		/// Should look like: SELECT VALUE FROM TEST WHERE COLUMN = @value1 AND COLUMN = @value2'
		/// And... Dictionary key pairs would be: {{"@Value1": "BLAH"},{"@Value2": "BLAH"}}
		/// </param>
		/// <returns>object</returns>
		public T RunScalar<T>(string query, Dictionary<string, object> data)
		{
			TestInstance();
			object output = null;
			try
			{
				using (var command = new SqlCommand(query, baseConnection))
				{
					foreach (var kvp in data)
					{
						command.Parameters.AddWithValue(kvp.Key, kvp.Value);
					}
					command.CommandTimeout = ((SqlDatabaseConnection)Connection).ConnectionTimeout;
					OpenConnection();
					output = command.ExecuteScalar();
					return (T)output;
				}
			}
			catch (System.Exception ex)
			{
				throw new LordenixDatabaseException(Connection, ex, "RunScalar resulted in error: \n Expected Format = "
					+ typeof(T).ToString() +
					" \n Current Format: " + (output?.GetType().ToString() ?? "NULL") +
					" \n SQL = " + query);
			}
			finally
			{
				CloseConnection();
			}
		}

		/// <summary>
		/// Runs a given query and returns the value of the first column in the first row.
		/// Does not know the output type. Better to use RunScalar<T>
		/// </summary>
		/// <param name="query">The SQL code to run. i.e. SELECT VALUE FROM BLAH...</param>
		/// <returns>object</returns>
		public object RunScalar(string query)
		{
			TestInstance();
			try
			{
				using (var command = new SqlCommand(query, baseConnection))
				{
					command.CommandTimeout = ((SqlDatabaseConnection)Connection).ConnectionTimeout;
					OpenConnection();
					return command.ExecuteScalar();
				}
			}
			catch (System.Exception)
			{
				// The original exception is not attached here, so only the fact of the failure
				// reaches the caller. The typed RunScalar<T> keeps it.
				throw new LordenixDatabaseException("RunScalar resulted in error.");
			}
			finally
			{
				CloseConnection();
			}
		}

		/// <summary>
		/// Runs a given query and returns the value of the first column in the first row.
		/// Should use this instead of any of the SQL Injectable calls as it prevents SQL injections in the values.
		/// Does not know the output type. Better to use RunScalar<T>
		/// </summary>
		/// <param name="query">The SQL code to run. i.e. SELECT VALUE FROM BLAH...</param>
		/// <param name="data">
		/// Data to insert into the query.
		/// Should look like: SELECT VALUE FROM TEST WHERE COLUMN = @Value1 AND COLUMN = @Value2'
		/// And... Dictionary key pairs would be: {{"@Value1": "BLAH"},{"@Value2": "BLAH"}}
		/// </param>
		/// <returns>object</returns>
		public object RunScalar(string query, Dictionary<string, object> data)
		{
			TestInstance();
			try
			{
				using (var command = new SqlCommand(query, baseConnection))
				{
					// The timeout comes from the configured connection timeout value and is
					// applied in seconds as a command timeout.
					command.CommandTimeout = ((SqlDatabaseConnection)Connection).ConnectionTimeout;
					foreach (var kvp in data)
					{
						command.Parameters.AddWithValue(kvp.Key, kvp.Value);
					}
					OpenConnection();
					return command.ExecuteScalar();
				}
			}
			catch (System.Exception)
			{
				// The same applies as in the untyped overload: the inner exception and the SQL are
				// not included.
				throw new LordenixDatabaseException("RunScalar resulted in error.");
			}
			finally
			{
				CloseConnection();
			}
		}

		/// <summary>
		/// Returns the last inserted primary key.
		/// Assumes default 'dbo' schema
		/// </summary>
		/// <param name="tableName">The name of the table to search for.</param>
		/// <returns></returns>
		public object GetLastInsertPrimaryKey(string tableName)
		{
			return GetLastInsertPrimaryKey("dbo", tableName);
		}

		/// <summary>
		/// Returns the last inserted primary key.
		/// </summary>
		/// <param name="schemaName">The name of the schema of the table in question.</param>
		/// <param name="tableName">The name of the table to search for.</param>
		/// <returns></returns>
		public object GetLastInsertPrimaryKey(string schemaName, string tableName)
		{
			TestInstance();
			// IDENT_CURRENT returns the last identity value generated for the table by any session
			// or scope, not just this connection. Under concurrent inserts it can belong to
			// another writer's row.
			string sql = "select IDENT_CURRENT(@TableName)";
			try
			{
				using (var command = new SqlCommand(sql, baseConnection))
				{
					// The name is passed as a parameter in the form "[dbo].[Orders]".
					// IDENT_CURRENT returns NULL for an unknown table or one with no identity
					// column, and that arrives here as DBNull.
					command.Parameters.AddWithValue("@TableName", $"[{schemaName}].[{tableName}]");
					command.CommandTimeout = ((SqlDatabaseConnection)Connection).ConnectionTimeout;
					OpenConnection();
					return command.ExecuteScalar();
				}
			}
			finally
			{
				CloseConnection();
			}
		}

		/// <summary>
		/// Returns the last inserted primary key as the type specified.
		/// </summary>
		/// <typeparam name="T">The expected value of the Primary key</typeparam>
		/// <param name="tableName">The name of the table to search for.</param>
		/// <returns></returns>
		public T GetLastInsertPrimaryKey<T>(string tableName)
		{
			return this.GetLastInsertPrimaryKey<T>("dbo", tableName);
		}

		/// <summary>
		/// Returns the last inserted primary key as the type specified.
		/// </summary>
		/// <typeparam name="T">The expected value of the Primary key</typeparam>
		/// <param name="schemaName">The name of the schema of the table in question.</param>
		/// <param name="tableName">The name of the table to search for.</param>
		/// <returns></returns>
		public T GetLastInsertPrimaryKey<T>(string schemaName, string tableName)
		{
			TestInstance();
			string sql = "select IDENT_CURRENT(@TableName)";
			try
			{
				using (var command = new SqlCommand(sql, baseConnection))
				{
					command.Parameters.AddWithValue("@TableName", $"[{schemaName}].[{tableName}]");
					command.CommandTimeout = ((SqlDatabaseConnection)Connection).ConnectionTimeout;
					OpenConnection();
					// IDENT_CURRENT yields numeric(38,0), which arrives as decimal, so ChangeType
					// is needed: for T = int, 42m becomes 42. A DBNull result, or a value outside
					// T's range, throws here.
					return (T)System.Convert.ChangeType(command.ExecuteScalar(), typeof(T));
				}
			}
			finally
			{
				CloseConnection();
			}
		}

		/// <summary>
		/// Attempts to create a database safe string
		/// </summary>
		/// <param name="stringToMakeDatabaseSafe">unsafe SQL string</param>
		/// <returns></returns>
		public string SafeString(string stringToMakeDatabaseSafe)
		{
			// This only doubles single quotes, for example O'Brien becomes O''Brien. It is meant
			// for values placed inside a quoted literal, and a null argument throws.
			return Regex.Replace(stringToMakeDatabaseSafe, @"'", "''");
		}

		/// <summary>
		/// createa a database insert sequence. This statement is simple, and easy for use with joins and simple key value pairing insert statements
		/// </summary>
		/// <param name="tableName">the table name</param>
		/// <param name="columnsAndValues">the key value pair for the columns, the string is the column name, and the object is the value to insert.</param>
		/// <returns></returns>
		public ConstructedQuery CreateInsertQuery(string tableName, Dictionary<string, object> columnsAndValues)
		{
			return CreateInsertQuery("dbo", tableName, columnsAndValues);
		}

		/// <summary>
		/// createa a database insert sequence. This statement is simple, and easy for use with joins and simple key value pairing insert statements
		/// </summary>
		/// <param name="schemaName">The name of the SQL Schema.</param>
		/// <param name="tableName">the table name</param>
		/// <param name="columnsAndValues">the key value pair for the columns, the string is the column name, and the object is the value to insert.</param>
		/// <returns></returns>
		public ConstructedQuery CreateInsertQuery(string schemaName, string tableName, Dictionary<string, object> columnsAndValues)
		{
			// Schema and table are wrapped in brackets but not escaped, so a name containing "]"
			// breaks the statement.
			var insertQuery = new StringBuilder($"insert into [" + schemaName + "].[" + tableName + "] (");
			var stringBuilder = new StringBuilder();
			// The column list and the VALUES list come from separate loops over the same
			// dictionary. Both must enumerate in the same order for each value to land in its
			// column, which holds because nothing changes the dictionary in between.
			foreach (var kvp in columnsAndValues)
			{
				stringBuilder.Append($", [" + kvp.Key + "]\n");
			}
			// Every entry is prefixed with ", ", and Substring(2) removes the first one. An empty
			// dictionary leaves an empty string, and Substring(2) then throws
			// ArgumentOutOfRangeException, so at least one column is required.
			insertQuery.Append(stringBuilder.ToString().Substring(2));
			insertQuery.Append($") VALUES (");
			stringBuilder.Clear();
			foreach (var kvp in columnsAndValues)
			{
				// The parameter name is the raw column name with "@" in front, so columns must be
				// valid parameter identifiers. For example, columns { Name = "A", Qty = null }
				// give "insert into [dbo].[T] ([Name], [Qty]) VALUES (@Name, @Qty);".
				stringBuilder.Append($", @" + kvp.Key + "\n");
			}
			insertQuery.Append(stringBuilder.ToString().Substring(2));
			insertQuery.Append($")");
			insertQuery.Append(";");
			var insertData = new Dictionary<string, object>();
			foreach (var kvp in columnsAndValues)
			{
				// A null value is sent as DBNull, because AddWithValue with a plain null leaves
				// the parameter without a value.
				insertData.Add(("@" + kvp.Key), (kvp.Value == null ? System.DBNull.Value : kvp.Value));
			}
			return new ConstructedQuery() { Query = insertQuery.ToString(), Values = insertData };
		}

		/// <summary>
		/// Not available for SQL Server - will throw <see cref="System.NotSupportedException" /> if called.
		/// </summary>
		/// <param name="tableName">the table name</param>
		/// <param name="columnsAndValues">the key value pair for the columns, the string is the column name, and the object is the value to insert.</param>
		/// <param name="output">Column names to return, if any</param>
		/// <returns></returns>
		[ExcludeFromCodeCoverage]
		public ConstructedQuery CreateInsertQuery(string tableName, Dictionary<string, object> columnsAndValues, IEnumerable<string> output)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Not available for SQL Server - will throw <see cref="System.NotSupportedException" /> if called.
		/// </summary>
		/// <param name="schemaName">The name of the SQL Schema.</param>
		/// <param name="tableName">the table name</param>
		/// <param name="columnsAndValues">the key value pair for the columns, the string is the column name, and the object is the value to insert.</param>
		/// <param name="output">Column names to return, if any</param>
		/// <returns></returns>
		[ExcludeFromCodeCoverage]
		public ConstructedQuery CreateInsertQuery(string schemaName, string tableName, Dictionary<string, object> columnsAndValues, IEnumerable<string> output)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// creates a database update sequence.
		/// </summary>
		/// <param name="tableName">the table to update</param>
		/// <param name="columnsAndValues">the key value pair for the columns, the string is the column name, and the object is the value to insert.</param>
		/// <returns></returns>
		public ConstructedQuery CreateUpdateQuery(string tableName, Dictionary<string, object> columnsAndValues)
		{
			return CreateUpdateQuery("dbo", tableName, columnsAndValues, null);
		}

		/// <summary>
		/// creates a database update sequence.
		/// </summary>
		/// <param name="schemaName">The name of the SQL Schema.</param>
		/// <param name="tableName">the table to update</param>
		/// <param name="columnsAndValues">the key value pair for the columns, the string is the column name, and the object is the value to insert.</param>
		/// <returns></returns>
		public ConstructedQuery CreateUpdateQuery(string schemaName, string tableName, Dictionary<string, object> columnsAndValues)
		{
			return CreateUpdateQuery(schemaName, tableName, columnsAndValues, null);
		}

		/// <summary>
		/// creates a database update sequence. This method lets you specify a where clause to apply the update query to the correct rows.
		/// </summary>
		/// <param name="tableName">the table to update</param>
		/// <param name="columnsAndValues">the key value pair for the columns, the string is the column name, and the object is the value to insert.</param>
		/// <param name="andClause">what should be in the where clause. Should technically be the primary key of the table, or a set of primary keys for composite keys</param>
		/// <returns></returns>
		public ConstructedQuery CreateUpdateQuery(string tableName, Dictionary<string, object> columnsAndValues, Dictionary<string, object> andClause)
		{
			return CreateUpdateQuery("dbo", tableName, columnsAndValues, andClause);
		}

		/// <summary>
		/// creates a database update sequence. This method lets you specify a where clause to apply the update query to the correct rows.
		/// </summary>
		/// <param name="schemaName">The name of the SQL Schema.</param>
		/// <param name="tableName">the table to update</param>
		/// <param name="columnsAndValues">the key value pair for the columns, the string is the column name, and the object is the value to insert.</param>
		/// <param name="andClause">what should be in the where clause. Should technically be the primary key of the table, or a set of primary keys for composite keys</param>
		/// <returns></returns>
		public ConstructedQuery CreateUpdateQuery(string schemaName, string tableName, Dictionary<string, object> columnsAndValues, Dictionary<string, object> andClause)
		{
			var updateQuery = new StringBuilder();
			var stringBuilder = new StringBuilder();
			ConstructedQuery query = new ConstructedQuery();

			updateQuery.Append("update [");
			updateQuery.Append(schemaName);
			updateQuery.Append("].[");
			updateQuery.Append(tableName);
			updateQuery.Append($"] set ");
			// Each column becomes "[Col] = @Col", and the same empty-dictionary rule as in the
			// insert applies to the Substring below.
			foreach (var kvp in columnsAndValues)
			{
				stringBuilder.Append($", [{kvp.Key}] = @{kvp.Key}\n");
			}
			updateQuery.Append(stringBuilder.ToString().Substring(2));
			foreach (var kvp in columnsAndValues)
			{
				// This writes into query.Values before CreateWhereQuery adds the "@Condition"
				// entries to the same dictionary. A SET parameter that duplicates a condition key
				// would throw ArgumentException from Dictionary.Add.
				query.Values.Add("@" + kvp.Key, (kvp.Value == null ? System.DBNull.Value : kvp.Value));
			}
			updateQuery.Append(this.CreateWhereQuery(query, andClause));
			updateQuery.Append(";");
			query.Query = updateQuery.ToString();
			return query;
		}

		/// <summary>
		/// createa a database simple select * from statement
		/// </summary>
		/// <param name="tableName">the table name</param>
		/// <returns></returns>
		public ConstructedQuery CreateSelectQuery(string tableName)
		{
			return CreateSelectQuery("dbo", tableName, null, null);
		}

		/// <summary>
		/// createa a database simple select * from statement
		/// </summary>
		/// <param name="schemaName">The name of the SQL Schema.</param>
		/// <param name="tableName">the table name</param>
		/// <returns></returns>
		public ConstructedQuery CreateSelectQuery(string schemaName, string tableName)
		{
			return CreateSelectQuery(schemaName, tableName, null, null);
		}

		/// <summary>
		/// Not available for SQL Server - will throw <see cref="System.NotSupportedException" /> if called.
		/// </summary>
		/// <exception cref="System.NotSupportedException"></exception>
		[ExcludeFromCodeCoverage]
		public ConstructedQuery CreateSelectQuery(IQueryOptions queryOptions)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// createa a database simple select * from statement with a where clause
		/// </summary>
		/// <param name="tableName">the table name</param>
		/// <param name="andClause">what should be in the where clause</param>
		/// <returns></returns>
		public ConstructedQuery CreateSelectQuery(string tableName, Dictionary<string, object> andClause)
		{
			return CreateSelectQuery("dbo", tableName, null, andClause);
		}

		/// <summary>
		/// createa a database simple select * from statement with a where clause
		/// </summary>
		/// <param name="schemaName">The name of the SQL Schema.</param>
		/// <param name="tableName">the table name</param>
		/// <param name="andClause">what should be in the where clause</param>
		/// <returns></returns>
		public ConstructedQuery CreateSelectQuery(string schemaName, string tableName, Dictionary<string, object> andClause)
		{
			return CreateSelectQuery(schemaName, tableName, null, andClause);
		}

		/// <summary>
		/// createa a database simple select statement with specified columns
		/// </summary>
		/// <param name="tableName">the table name</param>
		/// <param name="columns">the columns to return</param>
		/// <returns></returns>
		public ConstructedQuery CreateSelectQuery(string tableName, IEnumerable<string> columns)
		{
			return CreateSelectQuery("dbo", tableName, columns, null);
		}

		/// <summary>
		/// createa a database simple select statement with specified columns
		/// </summary>
		/// <param name="schemaName">The name of the SQL Schema.</param>
		/// <param name="tableName">the table name</param>
		/// <param name="columns">the columns to return</param>
		/// <returns></returns>
		public ConstructedQuery CreateSelectQuery(string schemaName, string tableName, IEnumerable<string> columns)
		{
			return CreateSelectQuery(schemaName, tableName, columns, null);
		}

		/// <summary>
		/// createa a database simple select statement with specified columns and a where clause
		/// </summary>
		/// <param name="tableName">the table name</param>
		/// <param name="columns">the columns to return</param>
		/// <param name="andClause">what should be in the where clause</param>
		/// <returns></returns>
		public ConstructedQuery CreateSelectQuery(string tableName, IEnumerable<string> columns, Dictionary<string, object> andClause)
		{
			return CreateSelectQuery("dbo", tableName, columns, andClause);
		}

		/// <summary>
		/// createa a database simple select statement with specified columns and a where clause
		/// </summary>
		/// <param name="schemaName">The name of the SQL Schema.</param>
		/// <param name="tableName">the table name</param>
		/// <param name="columns">the columns to return</param>
		/// <param name="andClause">what should be in the where clause</param>
		/// <returns></returns>
		public ConstructedQuery CreateSelectQuery(string schemaName, string tableName, IEnumerable<string> columns, Dictionary<string, object> andClause)
		{
			var query = new ConstructedQuery();
			var queryBuilder = new StringBuilder();
			// The leading space is harmless, and the statement ends with the single ";" from
			// CreateWhereQuery.
			queryBuilder.Append(" select ");
			// An empty or null column list selects every column.
			if (columns == null || !columns.Any())
			{
				queryBuilder.Append(" * ");
			}
			else
			{
				var stringBuilder = new StringBuilder();
				foreach (var column in columns)
				{
					// Column entries are used verbatim, unlike table names, so expressions and
					// aliases pass through.
					stringBuilder.Append($", " + column);
				}
				queryBuilder.Append(stringBuilder.ToString().Substring(2));
			}

			queryBuilder.Append(" from [");
			queryBuilder.Append(schemaName);
			queryBuilder.Append("].[");
			queryBuilder.Append(tableName);
			queryBuilder.Append("]");
			queryBuilder.Append(this.CreateWhereQuery(query, andClause));
			query.Query = queryBuilder.ToString();
			return query;
		}

		/// <summary>
		/// Creates a where clause. This is used for both build select, insert and delete queries.
		/// </summary>
		/// <param name="query">The query to apend the params to.</param>
		/// <param name="andClause">The and clause to append.</param>
		/// <returns>the new constructed query string</returns>
		public string CreateWhereQuery(ConstructedQuery query, Dictionary<string, object> andClause)
		{
			// Column names go into the SQL as given, without brackets, so a name with spaces or a
			// reserved word must arrive already quoted. Only the values are parameterized.
			var queryBuilder = new StringBuilder();
			// A null or empty andClause produces no WHERE at all, so update and delete queries
			// built from it affect every row in the table.
			if (andClause != null && andClause.Count > 0)
			{
				queryBuilder.Append(" where ");
				foreach (var kvp in andClause)
				{
					// The "@Condition" prefix keeps WHERE parameters apart from the "@Column"
					// parameters that CreateUpdateQuery adds for the SET list, so the same column
					// can appear in both. For example, Id in both gives @Id and @ConditionId.
					var key = "@Condition" + kvp.Key;
					queryBuilder.Append(kvp.Key);
					queryBuilder.Append(" = ");
					queryBuilder.Append(key);
					queryBuilder.Append(" and ");
					// Unlike insert and update values, a null here is not turned into DBNull, and
					// "= NULL" never matches in SQL Server anyway. Rows with NULL in a key column
					// cannot be selected this way.
					query.Values.Add(key, kvp.Value);
				}
				// This strips the trailing " and ", which is 5 characters. For { A, B } the result
				// is " where A = @ConditionA and B = @ConditionB".
				queryBuilder.Remove(queryBuilder.Length - 5, 5);
			}
			// A terminator is always added, even when there is no WHERE. Update and delete then
			// add their own, so those statements end in ";;", and T-SQL accepts the empty
			// statement.
			queryBuilder.Append(";");
			return queryBuilder.ToString();
		}

		/// <summary>
		/// Creates a deletion query.
		/// </summary>
		/// <param name="tableName">The table to deleton from.</param>
		/// <returns>the deletion query</returns>
		public ConstructedQuery CreateDeletionQuery(string tableName)
		{
			return this.CreateDeletionQuery("dbo", tableName, null);
		}

		/// <summary>
		/// Creates a deletion query.
		/// </summary>
		/// <param name="schemaName">The name of the SQL Schema.</param>
		/// <param name="tableName">The table to deleton from.</param>
		/// <returns>the deletion query</returns>
		public ConstructedQuery CreateDeletionQuery(string schemaName, string tableName)
		{
			return this.CreateDeletionQuery(schemaName, tableName, null);
		}

		/// <summary>
		/// Creates a deletion query with a where clause.
		/// </summary>
		/// <param name="tableName">The table to deleton from.</param>
		/// <param name="andClause">the and clase to have in the where clause</param>
		/// <returns></returns>
		public ConstructedQuery CreateDeletionQuery(string tableName, Dictionary<string, object> andClause)
		{
			return this.CreateDeletionQuery("dbo", tableName, andClause);
		}

		/// <summary>
		/// Creates a deletion query with a where clause.
		/// </summary>
		/// <param name="schemaName">The name of the SQL Schema.</param>
		/// <param name="tableName">The table to deleton from.</param>
		/// <param name="andClause">the and clase to have in the where clause</param>
		/// <returns></returns>
		public ConstructedQuery CreateDeletionQuery(string schemaName, string tableName, Dictionary<string, object> andClause)
		{
			var query = new ConstructedQuery();
			var queryBuilder = new StringBuilder();
			queryBuilder.Append("delete from [");
			queryBuilder.Append(schemaName);
			queryBuilder.Append("].[");
			queryBuilder.Append(tableName);
			queryBuilder.Append("]");
			queryBuilder.Append(this.CreateWhereQuery(query, andClause));
			// CreateWhereQuery has already added a ";", so this produces "delete from [s].[t];;"
			// when there is no filter.
			queryBuilder.Append(";");
			query.Query = queryBuilder.ToString();
			return query;
		}

		/// <summary>
		/// Returns the query as a string to get the last inserted primary key
		/// Assumes default 'dbo' schema
		/// </summary>
		/// <param name="tableName">the table to get the value from</param>
		/// <returns></returns>
		public string GetLastInsertPrimaryKeyQuery(string tableName)
		{
			return this.GetLastInsertPrimaryKeyQuery("dbo", tableName);
		}

		/// <summary>
		/// Returns the query as a string to get the last inserted primary key
		/// </summary>
		/// <param name="schemaName">The name of the schema of the table in question.</param>
		/// <param name="tableName">the table to get the value from</param>
		/// <returns></returns>
		public string GetLastInsertPrimaryKeyQuery(string schemaName, string tableName)
		{
			// The names are placed inside a quoted literal rather than a parameter. Any apostrophe
			// in them must be doubled, for example with SafeString, for the literal to stay
			// intact.
			return $"select IDENT_CURRENT('[{schemaName}].[{tableName}]')";
		}

		/// <summary>
		/// Cloning is not supported - will throw <see cref="System.NotSupportedException" /> if called.
		/// </summary>
		/// <returns>a cloned instance</returns>
		/// <exception cref="System.NotSupportedException"></exception>
		[ExcludeFromCodeCoverage]
		public object Clone()
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Clears the internal connection object. No resources are made available! This will not clean up internal or outside connections that are opened to the database, sockets or other SQL server configuration abstractions.
		/// </summary>
		public void Dispose()
		{
			// Only the owned SqlConnection is closed and disposed. The SqlDatabaseConnection
			// settings object is left untouched, because clones may share it.
			ClearConnection();
		}

		/// <summary>
		/// rebuilds the connection. Resets it to factor in any new state of the SQL CONN object.
		/// </summary>
		public void RebuildConnection()
		{
			// Validation runs before the old connection is cleared, so a rejected string leaves
			// the previous SqlConnection in place. isActive still becomes false, so the next
			// TestInstance builds a fresh connection from the same string without validating it.
			var result = SQLConnection.Validate();
			if (result.Valid)
			{
				ClearConnection();
				baseConnection = new SqlConnection(SQLConnection.GetConnectionString());
				isActive = true;
			}
			else
			{
				var ex = new System.ApplicationException("Invalid connection string.");
				// The validation result travels in Data["Result"] so the caller can see why the
				// string was rejected.
				ex.Data.Add("Result", result);
				isActive = false;
				throw ex;
			}
		}

		/// <summary>
		/// Adds a where to the given string, if it does not exist, in a case insensitive way.
		/// </summary>
		/// <param name="whereClause">The string to evaluate.</param>
		/// <returns></returns>
		public string AddWhere(string whereClause)
		{
			// The check is a substring search, so any occurrence counts. "name = 'somewhere'"
			// already contains "where" and is returned unchanged.
			if (!whereClause.ToLower().Contains("where"))
			{
				return "where " + whereClause;
			}
			return whereClause;
		}

		/// <summary>
		/// Returns an instance of the database object that has an independent connection. This is helpful for applications that need simultaneous queries to the database.
		/// </summary>
		/// <returns>cloned instance of the SQLDatabaseObject</returns>
		public IDatabaseObject CloneConnection()
		{
			// The clone gets its own SqlConnection but the same SqlDatabaseConnection object, so
			// later changes to that object's settings show up in both. It always carries the
			// internal name "ClonedDatabase", whatever this instance was called.
			return new SQLDatabaseObject(core, "ClonedDatabase", Connection as SqlDatabaseConnection);
		}

		/// <summary>
		/// Gets the SQL mind date.
		/// </summary>
		/// <value>
		/// The SQL mind date.
		/// </value>
		public System.DateTime GetSqlMinDate
		{
			get
			{
				// 1753-01-01 is the lowest value the SQL Server datetime type accepts. Earlier
				// .NET dates must be raised to this before they are stored in such a column.
				return new System.DateTime(1753, 1, 1);
			}
		}

		/// <summary>
		/// Lordenix
		/// </summary>
		/// <value>The Lordenix core</value>
		[ExcludeFromCodeCoverage]
		public LordenixCore Core { get => throw new System.NotSupportedException(); }

		/// <summary>
		/// Explicit interface implementations of the transaction methods are reachable only through
		/// IDatabaseObject, and they always throw NotSupportedException.
		/// </summary>
		[ExcludeFromCodeCoverage]
		void IDatabaseObject.RunAsTransaction(string query)
		{
			throw new System.NotSupportedException();
		}

		[ExcludeFromCodeCoverage]
		void IDatabaseObject.RunAsTransaction(string query, Dictionary<string, object> data)
		{
			throw new System.NotSupportedException();
		}

		/// <inheritdoc/>
		[ExcludeFromCodeCoverage]
		public DataTable FillTableAsTransaction(string query, int maxRetries)
		{
			throw new System.NotSupportedException();
		}

		/// <inheritdoc/>
		[ExcludeFromCodeCoverage]
		public DataTable FillTableAsTransaction(string query, Dictionary<string, object> data, int maxRetries)
		{
			throw new System.NotSupportedException();
		}

		[ExcludeFromCodeCoverage]
		void IDatabaseObject.RunTransaction(IDatabaseTransaction transaction)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Every public query method calls this first. When the object is inactive it builds a new
		/// connection from SQLConnection without the validation RebuildConnection does, so
		/// SQLConnection must be set before the first call. This is also how the object comes back
		/// after Dispose, since ClearConnection sets isActive to false.
		/// </summary>
		private void TestInstance()
		{
			if (!isActive)
			{
				// The connection built here replaces whatever baseConnection held before.
				baseConnection = new SqlConnection(SQLConnection.GetConnectionString());
				isActive = true;
			}
			// This is only reached when isActive was already true, so it guards the case where the
			// flag and the field have drifted apart.
			if (baseConnection == null)
			{
				throw new LordenixDatabaseException("Database connection was not created.");
			}
		}

		/// <summary>
		/// One SqlConnection is shared by every call on this instance, so commands on one object
		/// must not overlap. An open connection is closed first so that each command starts on a
		/// freshly opened connection.
		/// </summary>
		private void OpenConnection()
		{
			if (baseConnection.State == ConnectionState.Open) baseConnection.Close();
			baseConnection.Open();
		}

		/// <summary>
		/// Each Run, RunScalar and GetLastInsertPrimaryKey call ends here through its finally
		/// block, which leaves the connection closed between calls.
		/// </summary>
		private void CloseConnection()
		{
			if (baseConnection.State == ConnectionState.Open) baseConnection.Close();
		}

		/// <summary>
		/// Dispose and the finalizer can both reach this. Nulling the field makes the second call a
		/// no-op, and clearing isActive lets TestInstance rebuild the connection later.
		/// </summary>
		private void ClearConnection()
		{
			if (baseConnection != null)
			{
				CloseConnection();
				baseConnection.Dispose();
				baseConnection = null;
				isActive = false;
			}
		}

		/// <inheritdoc/>
		[ExcludeFromCodeCoverage]
		public DataTable FillTable(SqlCommand sqlCommand)
		{
			throw new System.NotSupportedException();
		}

		/// <inheritdoc/>
		[ExcludeFromCodeCoverage]
		public System.Threading.Tasks.Task<DataTable> FillTableAsync(string query, Dictionary<string, object> data)
		{
			throw new System.NotSupportedException();
		}

		/// <inheritdoc/>
		[ExcludeFromCodeCoverage]
		public System.Threading.Tasks.Task<DataTable> FillTableAsync(ConstructedQuery query)
		{
			throw new System.NotSupportedException();
		}

		/// <inheritdoc/>
		[ExcludeFromCodeCoverage]
		public System.Threading.Tasks.Task<DataTable> FillTableAsync(SqlCommand sqlCommand)
		{
			throw new System.NotSupportedException();
		}

		/// <inheritdoc/>
		[ExcludeFromCodeCoverage]
		public System.Threading.Tasks.Task RunAsync(string query)
		{
			throw new System.NotSupportedException();
		}

		/// <inheritdoc/>
		[ExcludeFromCodeCoverage]
		public System.Threading.Tasks.Task RunAsync(string query, Dictionary<string, object> data)
		{
			throw new System.NotSupportedException();
		}

		/// <inheritdoc/>
		[ExcludeFromCodeCoverage]
		public System.Threading.Tasks.Task RunAsync(ConstructedQuery query)
		{
			throw new System.NotSupportedException();
		}

		/// <inheritdoc/>
		[ExcludeFromCodeCoverage]
		public System.Threading.Tasks.Task<T> RunScalarAsync<T>(string query, Dictionary<string, object> data = null)
		{
			throw new System.NotSupportedException();
		}

		/// <inheritdoc/>
		[ExcludeFromCodeCoverage]
		public System.Threading.Tasks.Task<object> RunScalarAsync(string query, Dictionary<string, object> data = null)
		{
			throw new System.NotSupportedException();
		}

		/// <inheritdoc/>
		[ExcludeFromCodeCoverage]
		public System.Threading.Tasks.Task CreateTableAsync(TableMapper table)
		{
			throw new System.NotSupportedException();
		}
	}
}
