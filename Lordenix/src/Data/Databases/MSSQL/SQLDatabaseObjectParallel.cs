using Lordenix.Data.Databases.LordenixDataProtocol;
using Lordenix.Helpers.Extentions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;

namespace Lordenix.Data.Databases.MSSQL
{
	public class SQLDatabaseObjectParallel : IDatabaseObject, ICloneable, IDisposable
	{
		private bool _isActive;
		private readonly string _databaseName;
		private readonly LordenixCore _core;

		[ExcludeFromCodeCoverage]
		public SQLDatabaseObjectParallel(LordenixCore core, string databaseName)
		{
			_core = core;
			_databaseName = databaseName;
		}

		[ExcludeFromCodeCoverage]
		public SQLDatabaseObjectParallel(LordenixCore core, string databaseName, SqlDatabaseConnection connection)
		{
			_core = core;
			_databaseName = databaseName;
			SQLConnection = connection;
			RebuildConnection();
		}

		[ExcludeFromCodeCoverage]
		public SQLDatabaseObjectParallel(LordenixCore core, string databaseName, string connectionString)
			: this(core, databaseName, SqlDatabaseConnection.GetFromConnectionString(connectionString))
		{
		}

		[ExcludeFromCodeCoverage]
		public SQLDatabaseObjectParallel(LordenixCore core, string databaseName, string server, string database)
		{
			_core = core;
			_databaseName = databaseName;
			SQLConnection = new SqlDatabaseConnection(database, server);
			RebuildConnection();
		}

		[ExcludeFromCodeCoverage]
		public SQLDatabaseObjectParallel(LordenixCore core, string databaseName, string server, string database, string username, string password)
		{
			_core = core;
			_databaseName = databaseName;
			SQLConnection = new SqlDatabaseConnection(database, server, username, password);
			RebuildConnection();
		}

		/// <summary>
		/// most important step. ensure everything gets disposed of properly on destruction
		/// </summary>
		~SQLDatabaseObjectParallel()
		{
			Dispose();
		}

		/// <summary>
		/// Gets the DatabaseName.
		/// </summary>
		public string DatabaseName
		{
			get { return _databaseName; }
		}

		/// <summary>
		/// Gets the LordenixCore.
		/// </summary>
		public LordenixCore Core
		{
			get { return _core; }
		}

		/// <summary>
		/// Gets or sets last error.
		/// </summary>
		public Exception LastError { get; set; }

		/// <summary>
		/// Gets the connection.
		/// </summary>
		public IDatabaseConnection Connection
		{
			get { return SQLConnection; }
		}

		/// <summary>
		/// Gets or sets the SQLConnection.
		/// </summary>
		public SqlDatabaseConnection SQLConnection { get; set; }

		/// <summary>
		/// Gets a value indicating whether active connection.
		/// </summary>
		public bool IsActive
		{
			get { return _isActive; }
		}

		/// <summary>
		/// Only works on database that have a version     
		/// over 2005 REV 4000.   
		/// It checks just to see if the database runs   
		/// and if it does not, returns false.
		/// </summary>
		public bool TestDatabase()
		{
			try
			{
				using (SqlConnection conn = new SqlConnection(Connection.GetConnectionString()))
				{
					conn.Open();
					conn.Close();
				}

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// The create table.
		/// </summary>
		/// <param name="table">The table.</param>
		public void CreateTable(DatabaseCreation.TableMapper table)
		{
			TableCreator.CreateTable(this, table);
		}

		/// <summary>
		/// The create table.
		/// </summary>
		/// <param name="table">The table.</param>
		public async Task CreateTableAsync(DatabaseCreation.TableMapper table)
		{
			await TableCreator.CreateTableAsync(this, table);
		}

		/// <summary>
		/// Exists the view in the database, if not,
		/// it creates it.
		/// </summary>
		/// <param name="viewNamesAndCreationScript">The view names and creation scripts.</param>
		public bool CheckandCreateDatabaseViews(Dictionary<string, string> viewNamesAndCreationScript)
		{
            return CheckandCreateDatabaseViews("dbo", viewNamesAndCreationScript);
        }

        public bool CheckandCreateDatabaseViews(string schemaName, Dictionary<string, string> viewNamesAndCreationScript)
        {
            // All created?
            bool created = false;

            // Look for all given tables and create script.
            foreach (KeyValuePair<string, string> checkViewExistsPair in viewNamesAndCreationScript)
            {
                // Create a string to check that the entered view is in the database.
                string select = @"SELECT * FROM sys.objects func
							left join sys.schemas scheme on scheme.schema_id = func.schema_id
							where func.name = @View
							and scheme.name = @Scheme";

                try
                {
                    DataTable checkTable = FillTable(select, new Dictionary<string, object>()
                    {
                        { "@View", checkViewExistsPair.Key },
                        { "@Scheme", schemaName }
                    });

                    // Result from database table select.
                    if (checkTable.Rows.Count == 0)
                    {
                        // Assign the view create query to be added to use the View.
                        select = checkViewExistsPair.Value;

                        // Run the create table script
                        Run(select);
                        created = true;
                    }
                }
                catch (Exception e)
                {
                    throw new LordenixDatabaseException(Connection, e, $"CheckandCreateDatabaseViews resulted in error: \n Current table = {checkViewExistsPair.Key} \n Current CreationSQL = {checkViewExistsPair.Value}");
                }
            }

            // Were we created?
            return created;
        }


        /// <summary>
        /// Helper function to validate a table is created on the current database
        /// and if it is not, create it.
        /// </summary>
        /// <param name="tableNamesAndCreationScript">The table names and creation scripts.</param>
        public bool CheckAndCreateDatabaseTables(Dictionary<string, string> tableNamesAndCreationScript)
		{
            return CheckAndCreateDatabaseTables("dbo", tableNamesAndCreationScript);
        }

        public bool CheckAndCreateDatabaseTables(string schemaName, Dictionary<string, string> tableNamesAndCreationScript)
        {
            // All created?
            bool created = false;

            // Look for all given tables and create script.
            foreach (KeyValuePair<string, string> checkTableExistsPair in tableNamesAndCreationScript)
            {
                // Create a string to check that the entered table is in the database.
                string select = @"SELECT * FROM INFORMATION_SCHEMA.TABLES 
WHERE TABLE_NAME = @TableName
AND TABLE_SCHEMA = @SchemaName";

                try
                {
                    DataTable checkTable = FillTable(select, new Dictionary<string, object>()
                    {
                        {"@TableName", checkTableExistsPair.Key },
                        {"@SchemaName", schemaName }
                    });

                    // Result from database table select.
                    if (checkTable.Rows.Count == 0)
                    {
                        // Assign the table create query to be added to use the Database.
                        select = checkTableExistsPair.Value;

                        // Run the create table script
                        Run(select);
                        created = true;
                    }
                }
                catch (Exception e)
                {
                    throw new LordenixDatabaseException(Connection, e, $"CheckandCreateDatabaseTables resulted in error: \n Current table = {checkTableExistsPair.Key} \n Current CreationSQL = {checkTableExistsPair.Value}");
                }
            }

            // Were we created?
            return created;
        }

        /// <summary>
        /// The check and create database Functions.
        /// </summary>
        /// <param name="scriptNamesAndCreationScript">The function names and creation scripts.</param>
        public bool CheckandCreateDatabaseFunctions(Dictionary<string, string> scriptNamesAndCreationScript)
        {
            return CheckandCreateDatabaseFunctions("dbo", scriptNamesAndCreationScript);
        }

        public bool CheckandCreateDatabaseFunctions(string schemaName, Dictionary<string, string> scriptNamesAndCreationScript)
        {
            // All created?
            bool created = false;

            // Look for all given tables and create script.
            foreach (KeyValuePair<string, string> checkFunctionExistsPair in scriptNamesAndCreationScript)
            {
                // Create a string to check that the entered function is in the database.
                string select = @"SELECT * FROM sys.objects func
							left join sys.schemas scheme on scheme.schema_id = func.schema_id
							where func.name = @Function
							and scheme.name = @Scheme";

                try
                {
                    DataTable checkTable = FillTable(select, new Dictionary<string, object>()
                    {
                        {"@Function", checkFunctionExistsPair.Key },
                        { "@Scheme", schemaName }
                    });

                    // Result from database table select.
                    if (checkTable.Rows.Count == 0)
                    {
                        // Assign the function create query.
                        select = checkFunctionExistsPair.Value;

                        // Run the create table script
                        Run(select);
                        created = true;
                    }
                }
                catch (Exception e)
                {
                    throw new LordenixDatabaseException(Connection, e, $"CheckandCreateDatabaseFunctions resulted in error: \n Current table = {checkFunctionExistsPair.Key} \n Current CreationSQL = {checkFunctionExistsPair.Value}");
                }
            }

            // Were we created?
            return created;
        }

        /// <summary>
        /// The check and create database procedures.
        /// </summary>
        /// <param name="procedureNamesAndCreationScript">The procedure names and creation scripts.</param>
        public bool CheckandCreateDatabaseProcedures(Dictionary<string, string> procedureNamesAndCreationScript)
        {
            return CheckandCreateDatabaseProcedures("dbo", procedureNamesAndCreationScript);
        }

        public bool CheckandCreateDatabaseProcedures(string schemaName, Dictionary<string, string> procedureNamesAndCreationScript)
        {
            // All created?
            bool created = false;

            // Look for all given tables and create script.
            foreach (KeyValuePair<string, string> checkProcedureExistsPair in procedureNamesAndCreationScript)
            {
                // Create a string to check that the entered procedure is in the database.
                string select = @"SELECT * FROM sys.objects func
							left join sys.schemas scheme on scheme.schema_id = func.schema_id
							where func.name = @Sproc
							and scheme.name = @Scheme";

                try
                {
                    DataTable checkTable = FillTable(select, new Dictionary<string, object>()
                    {
                        {"@Sproc", checkProcedureExistsPair.Key },
                        { "@Scheme", schemaName }
                    });

                    // Result from database table select.
                    if (checkTable.Rows.Count == 0)
                    {
                        // Assign the procedure create query.
                        select = checkProcedureExistsPair.Value;

                        // Run the create table script
                        Run(select);
                        created = true;
                    }
                }
                catch (Exception e)
                {
                    throw new LordenixDatabaseException(Connection, e, $"CheckandCreateDatabaseProcedures resulted in error: \n Current table = {checkProcedureExistsPair.Key} \n Current CreationSQL = {checkProcedureExistsPair.Value}");
                }
            }

            // Were we created?
            return created;
        }

        /// <summary>
        /// Quick function to fill a table with data based on a SQL query.
        /// </summary>
        /// <param name="query">Query to run</param>
        /// <returns>The filled table</returns>
        public DataTable FillTable(string query)
		{
			DataTable table = new DataTable();
			using (SqlConnection con = new SqlConnection(Connection.GetConnectionString()))
			using (SqlCommand cmd = new SqlCommand(query, con))
			using (SqlDataAdapter msda = new SqlDataAdapter(cmd))
			{
				cmd.CommandTimeout = SQLConnection.ConnectionTimeout;

				try
				{
					msda.Fill(table);
				}
				catch (Exception e)
				{
					throw new LordenixDatabaseException(Connection, e, "Error executing query.", query);
				}
            }

            return table;
        }

        public bool CheckIfTableExists(string tableName)
        {
            return CheckIfTableExists("dbo", tableName);
        }

        public bool CheckIfTableExists(string schemaName, string tableName)
        {
            return FillTable(@"SELECT * 
								FROM INFORMATION_SCHEMA.TABLES 
								WHERE TABLE_NAME = @TableName
								AND TABLE_SCHEMA = @SchemaName;", new Dictionary<string, object>()
            {
                { "@TableName", tableName },
                { "@SchemaName", schemaName }
            }).Rows.Count > 0;
        }

        /// <summary>
        /// Quick function to fill a table with data based on a SQL query.
        /// </summary>
        /// <param name="query">Query to run.</param>
        /// <param name="data">The query parameters to embed in the query.</param>
        /// <returns>The filled table.</returns>
        public DataTable FillTable(string query, Dictionary<string, object> data)
		{
			DataTable table = new DataTable();
			using (SqlConnection con = new SqlConnection(Connection.GetConnectionString()))
			using (SqlCommand cmd = new SqlCommand(query, con))
			using (SqlDataAdapter msda = new SqlDataAdapter(cmd))
			{
				cmd.CommandTimeout = SQLConnection.ConnectionTimeout;

				foreach (KeyValuePair<string, object> pair in data)
				{
					AddParameterToCommand(msda.SelectCommand, pair);
				}

				try
				{
					msda.Fill(table);
				}
				catch (Exception e)
				{
					throw new LordenixDatabaseException(Connection, e, "Error executing query.", query, data);
				}
			}

            return table;
        }

		public async Task<DataTable> FillTableAsync(string query, Dictionary<string, object> data = null)
		{
			DataTable dt = new DataTable();

			using (SqlConnection con = new SqlConnection(Connection.GetConnectionString()))
			using (SqlCommand cmd = new SqlCommand(query, con))
			{
				cmd.CommandTimeout = SQLConnection.ConnectionTimeout;

				if (data != null)
				{
					foreach (KeyValuePair<string, object> item in data)
					{
						AddParameterToCommand(cmd, item);
					}
				}

				try
				{
					await cmd.Connection.OpenAsync().ConfigureAwait(false);
					dt.BeginLoadData();
					dt.Load(await cmd.ExecuteReaderAsync().ConfigureAwait(false));
					dt.EndLoadData();
				}
				catch (Exception e)
				{
					throw new LordenixDatabaseException(Connection, e, "Error executing query.", query, data);
				}
				finally
				{
					cmd.Connection.Close();
				}

				return dt;
			}
		}

		/// <summary>
		/// Quick function to fill a table with data based on a SQL query.
		/// </summary>
		/// <param name="query">Query to run</param>
		/// <returns>The filled table</returns>
		public DataTable FillTable(ConstructedQuery query)
		{
			if (query.Values != null && query.Values.Count > 0)
			{
				return FillTable(query.Query, query.Values);
			}

			return FillTable(query.Query);
		}

		public async Task<DataTable> FillTableAsync(ConstructedQuery query)
		{
			if (query.Values != null && query.Values.Count > 0)
			{
				return await FillTableAsync(query.Query, query.Values);
			}

			return await FillTableAsync(query.Query, null);
		}

		/// <summary>
		/// The DataTable to use is loaded from this query also so it is a combination of fill and append.
		/// </summary>
		/// <param name="query">Query to run</param>
		public void AppendToTable(ConstructedQuery query, DataTable tableToAppendData)
		{
			if (query.Values != null && query.Values.Count > 0)
			{
				AppendToTable(query.Query, tableToAppendData, query.Values);
				return;
			}

			AppendToTable(query.Query, tableToAppendData);
		}

		/// <summary>
		/// The DataTable to use is loaded from this query also so it is a combination of fill and append.
		/// </summary>
		/// <param name="query">Query to run</param>
		public void AppendToTable(string query, DataTable tableToAppendData)
		{
			using (SqlConnection con = new SqlConnection(Connection.GetConnectionString()))
			using (SqlCommand cmd = new SqlCommand(query, con))
			using (SqlDataAdapter msda = new SqlDataAdapter(cmd))
			{
				cmd.CommandTimeout = SQLConnection.ConnectionTimeout;

				try
				{
					msda.Fill(tableToAppendData);
				}
				catch (Exception e)
				{
					throw new LordenixDatabaseException(Connection, e, "Error executing query.", query);
				}
			}
		}

		/// <summary>
		/// The DataTable to use is loaded from this query also so it is a combination of fill and append.
		/// </summary>
		/// <param name="query">Query to run</param>
		public void AppendToTable(string query, DataTable tableToAppendData, Dictionary<string, object> data)
		{
			using (SqlConnection con = new SqlConnection(Connection.GetConnectionString()))
			using (SqlCommand cmd = new SqlCommand(query, con))
			using (SqlDataAdapter msda = new SqlDataAdapter(cmd))
			{
				cmd.CommandTimeout = SQLConnection.ConnectionTimeout;

				foreach (KeyValuePair<string, object> pair in data)
				{
					AddParameterToCommand(msda.SelectCommand, pair);
				}

				try
				{
					msda.Fill(tableToAppendData);
				}
				catch (Exception e)
				{
					throw new LordenixDatabaseException(Connection, e, "Error executing query.", query, data);
				}
			}
		}

        /// <summary>
        /// Quick function to run a SQL command
        /// </summary>
        /// <param name="query">Query to run</param>
        /// <returns></returns>
        public async Task RunAsync(string query)
		{
			using (SqlConnection con = new SqlConnection(Connection.GetConnectionString()))
			using (SqlCommand cmd = new SqlCommand(query, con))
			{
				cmd.CommandTimeout = SQLConnection.ConnectionTimeout;

				try
				{
					await cmd.Connection.OpenAsync().ConfigureAwait(false);
					await cmd.ExecuteNonQueryAsync().ConfigureAwait(false);
				}
				catch (Exception e)
				{
					throw new LordenixDatabaseException(Connection, e, "Error executing query.", query);
				}
			}
		}

		/// <summary>
		/// Quick function to run a SQL command
		/// </summary>
		/// <param name="query">Query to run</param>
		/// <returns></returns>
		public void Run(string query)
		{
			using (SqlConnection con = new SqlConnection(Connection.GetConnectionString()))
			using (SqlCommand cmd = new SqlCommand(query, con))
			{
				cmd.CommandTimeout = SQLConnection.ConnectionTimeout;

				try
				{
					cmd.Connection.Open();
					cmd.ExecuteNonQuery();
				}
				catch (Exception e)
				{
					throw new LordenixDatabaseException(Connection, e, "Error executing query.", query);
				}
			}
		}

		/// <summary>
		/// Quick function to run a SQL command
		/// </summary>
		/// <param name="query">Query to run</param>
		/// <param name="data">Run a simple command with data for commands like inserts</param>
		/// <returns></returns>
		public void Run(string query, Dictionary<string, object> data)
		{
			using (SqlConnection con = new SqlConnection(Connection.GetConnectionString()))
			using (SqlCommand cmd = new SqlCommand(query, con))
			{
				cmd.CommandTimeout = SQLConnection.ConnectionTimeout;

				foreach (KeyValuePair<string, object> pair in data)
				{
					AddParameterToCommand(cmd, pair);
				}

				try
				{
					cmd.Connection.Open();
					cmd.ExecuteNonQuery();
				}
				catch (Exception e)
				{
					throw new LordenixDatabaseException(Connection, e, "Error executing query.", query, data);
				}
			}
		}

		/// <summary>
		/// Quick function to run a SQL command
		/// </summary>
		/// <param name="query">Query to run</param>
		/// <param name="data">Run a simple command with data for commands like inserts</param>
		/// <returns></returns>
		public async Task RunAsync(string query, Dictionary<string, object> data)
		{
			using (SqlConnection con = new SqlConnection(Connection.GetConnectionString()))
			using (SqlCommand cmd = new SqlCommand(query, con))
			{
				cmd.CommandTimeout = SQLConnection.ConnectionTimeout;

				foreach (KeyValuePair<string, object> pair in data)
				{
					AddParameterToCommand(cmd, pair);
				}

				try
				{
					await cmd.Connection.OpenAsync().ConfigureAwait(false);
					await cmd.ExecuteNonQueryAsync().ConfigureAwait(false);
				}
				catch (Exception e)
				{
					throw new LordenixDatabaseException(Connection, e, "Error executing query.", query, data);
				}
			}
		}

		/// <summary>
		/// Quick function to run a SQL command
		/// </summary>
		/// <param name="query">Query to run</param>
		/// <returns></returns>
		public void Run(ConstructedQuery query)
		{
			Run(query.Query, query.Values);
		}

		/// <summary>
		/// Quick function to run a SQL command
		/// </summary>
		/// <param name="query">Query to run</param>
		/// <returns></returns>
		public async Task RunAsync(ConstructedQuery query)
		{
			await RunAsync(query.Query, query.Values).ConfigureAwait(false);
		}

		/// <summary>
		/// Quick navtive method to create a transaction
		/// </summary>
		/// <returns>The transaction</returns>
		public IDatabaseTransaction CreateTransaction()
		{
			return new SqlTransaction(SQLConnection);
		}

		/// <summary>
		/// Runs the query inside a transaction of its own.
		/// </summary>
		/// <param name="query">Query to run</param>
		public void RunAsTransaction(string query)
		{
			RunAsTransaction(query, null);
		}

		/// <summary>
		/// Runs the query with its data inside a transaction of its own.
		/// </summary>
		/// <param name="query">Query to run</param>
		/// <param name="data">The sanitation data to use</param>
		public void RunAsTransaction(string query, Dictionary<string, object> data)
		{
			IDatabaseTransaction transaction = CreateTransaction();
			transaction.AddQuery(query, data);
			RunTransaction(transaction);
		}

		/// <summary>
		/// Runs all queries of the transaction, committing them together.
		/// </summary>
		/// <param name="transaction">The transaction object</param>
		public void RunTransaction(IDatabaseTransaction transaction)
		{
			transaction.Execute();
		}

		/// <summary>
		/// Quick function to run a SQL command
		/// </summary>
		/// <param name="query">Query to run</param>
		/// <returns></returns>
		public T RunScalar<T>(string query)
		{
			object result = null;

			using (SqlConnection con = new SqlConnection(Connection.GetConnectionString()))
			using (SqlCommand cmd = new SqlCommand(query, con))
			{
				cmd.CommandTimeout = SQLConnection.ConnectionTimeout;

				try
				{
					cmd.Connection.Open();
					result = cmd.ExecuteScalar();
				}
				catch (Exception e)
				{
					throw new LordenixDatabaseException(Connection, e, $"RunScalar resulted in error: \n Expected Format = {typeof(T).ToString()} \n Current Format: {(result == null ? "NULL" : result.GetType().ToString())} \n SQL = {query}");
				}
			}

			return (T)Convert.ChangeType(result, typeof(T));
		}

		/// <summary>
		/// Quick function to run a SQL command
		/// </summary>
		/// <param name="query">Query to run</param>
		/// <returns></returns>
		public async Task<T> RunScalarAsync<T>(string query, Dictionary<string, object> data = null)
		{
			object result = null;

			using (SqlConnection con = new SqlConnection(Connection.GetConnectionString()))
			using (SqlCommand cmd = new SqlCommand(query, con))
			{
				cmd.CommandTimeout = SQLConnection.ConnectionTimeout;

				if (data != null)
				{
					foreach (KeyValuePair<string, object> item in data)
					{
						AddParameterToCommand(cmd, item);
					}
				}

				try
				{
					await cmd.Connection.OpenAsync().ConfigureAwait(false);
					result = await cmd.ExecuteScalarAsync().ConfigureAwait(false);
				}
				catch (Exception e)
				{
					string msg = $"RunScalar resulted in error: \n Expected Format = {typeof(T).ToString()} \n Current Format: {(result == null ? "NULL" : result.GetType().ToString())} \n SQL = {query}";
					throw new LordenixDatabaseException(Connection, e, msg, query, data);
				}
			}

			return (T)Convert.ChangeType(result, typeof(T));
		}

		/// <summary>
		/// Quick function to run a SQL command
		/// </summary>
		/// <param name="query">Query to run</param>
		/// <param name="data">Query run data to embed in query.</param>
		/// <returns></returns>
		public T RunScalar<T>(string query, Dictionary<string, object> data)
		{
			object result = null;

			using (SqlConnection con = new SqlConnection(Connection.GetConnectionString()))
			using (SqlCommand cmd = new SqlCommand(query, con))
			{
				cmd.CommandTimeout = SQLConnection.ConnectionTimeout;

				foreach (KeyValuePair<string, object> pair in data)
				{
					AddParameterToCommand(cmd, pair);
				}

				try
				{
					cmd.Connection.Open();
					result = cmd.ExecuteScalar();
				}
				catch (Exception e)
				{
					string msg = $"RunScalar resulted in error: \n Expected Format = {typeof(T).ToString()} \n Current Format: {(result == null ? "NULL" : result.GetType().ToString())} \n SQL = {query}";
					throw new LordenixDatabaseException(Connection, e, msg, query, data);
				}
			}

			return (T)Convert.ChangeType(result, typeof(T));
		}

		/// <summary>
		/// Quick function to run a SQL command
		/// </summary>
		/// <param name="query">Query to run</param>
		/// <returns></returns>
		public object RunScalar(string query)
		{
			using (SqlConnection con = new SqlConnection(Connection.GetConnectionString()))
			using (SqlCommand cmd = new SqlCommand(query, con))
			{
				cmd.CommandTimeout = SQLConnection.ConnectionTimeout;

				try
				{
					cmd.Connection.Open();

					return cmd.ExecuteScalar();
				}
				catch (Exception e)
				{
					throw new LordenixDatabaseException(Connection, e, "RunScalar resulted in error.", query);
				}
			}
		}

		/// <summary>
		/// Quick function to run a SQL command
		/// </summary>
		/// <param name="query">Query to run</param>
		/// <returns></returns>
		public async Task<object> RunScalarAsync(string query, Dictionary<string, object> data = null)
		{
			using (SqlConnection con = new SqlConnection(Connection.GetConnectionString()))
			using (SqlCommand cmd = new SqlCommand(query, con))
			{
				cmd.CommandTimeout = SQLConnection.ConnectionTimeout;

				if (data != null && data.Count > 0)
				{
					foreach (KeyValuePair<string, object> item in data)
					{
						AddParameterToCommand(cmd, item);
					}
				}

				try
				{
					await cmd.Connection.OpenAsync().ConfigureAwait(false);
					return await cmd.ExecuteScalarAsync().ConfigureAwait(false);
				}
				catch (Exception e)
				{
					throw new LordenixDatabaseException(Connection, e, "RunScalar resulted in error.", query, data);
				}
			}
		}

		/// <summary>
		/// Quick function to run a SQL command
		/// </summary>
		/// <param name="query">Query to run</param>
		/// <param name="data">Query run data to embed in query.</param>
		/// <returns></returns>
		public object RunScalar(string query, Dictionary<string, object> data)
		{
			using (SqlConnection con = new SqlConnection(Connection.GetConnectionString()))
			using (SqlCommand cmd = new SqlCommand(query, con))
			{
				cmd.CommandTimeout = SQLConnection.ConnectionTimeout;

				foreach (KeyValuePair<string, object> pair in data)
				{
					AddParameterToCommand(cmd, pair);
				}

				try
				{
					cmd.Connection.Open();
					return cmd.ExecuteScalar();
				}
				catch (Exception e)
				{
					throw new LordenixDatabaseException(Connection, e, "RunScalar resulted in error.", query, data);
				}
			}
		}

		/// <summary>
		/// Gets the last primary key inserted to a specific table. WARNING! USES IDENT_CURRENT.
		/// </summary>
		/// <param name="tableName">The table to check.</param>
		/// <returns></returns>
		public object GetLastInsertPrimaryKey(string tableName)
		{
			return GetLastInsertPrimaryKey("dbo", tableName);
		}

		/// <summary>
		/// Gets the last primary key inserted to a specific table. WARNING! USES IDENT_CURRENT.
		/// </summary>
		/// <param name="schemaName">The schema to the table to check.</param>
		/// <param name="tableName">The table to check.</param>
		/// <returns></returns>
		public object GetLastInsertPrimaryKey(string schemaName, string tableName)
		{
			object result = null;

			string command = "SELECT IDENT_CURRENT(@TableName)";

            using (SqlConnection con = new SqlConnection(Connection.GetConnectionString()))
            using (SqlCommand cmd = new SqlCommand(command, con))
            {
				cmd.CommandTimeout = SQLConnection.ConnectionTimeout;
				cmd.Parameters.AddWithValue("@TableName", $"[{schemaName}].[{tableName}]");

                try
				{
					cmd.Connection.Open();
					result = cmd.ExecuteScalar();
				}
				catch
				{
				}
			}

			return result;
		}

		/// <summary>
		/// Gets the last primary key inserted to a specific table. WARNING! USES IDENT_CURRENT.
		/// </summary>
		/// <param name="tableName">The table to check.</param>
		/// <returns>The LAST Primary Key Inserted.</returns>
		public T GetLastInsertPrimaryKey<T>(string tableName)
		{
			return GetLastInsertPrimaryKey<T>("dbo", tableName);
		}

		/// <summary>
		/// Gets the last primary key inserted to a specific table. WARNING! USES IDENT_CURRENT.
		/// </summary>
		/// <param name="schemaName">The schema to the table to check.</param>
		/// <param name="tableName">The table to check.</param>
		/// <returns>The LAST Primary Key Inserted.</returns>
		public T GetLastInsertPrimaryKey<T>(string schemaName, string tableName)
		{
			T result = default(T);

			string command = "SELECT IDENT_CURRENT(@TableName)";

            using (SqlConnection con = new SqlConnection(Connection.GetConnectionString()))
            using (SqlCommand cmd = new SqlCommand(command, con))
            {
				cmd.CommandTimeout = SQLConnection.ConnectionTimeout;
				cmd.Parameters.AddWithValue("@TableName", "[" + schemaName + "].[" + tableName + "]");

                try
				{
					cmd.Connection.Open();
					result = (T)Convert.ChangeType(cmd.ExecuteScalar(), typeof(T));
				}
				catch
				{
				}
			}

			return result;
		}

		/// <summary>
		/// Detect the type of the base item and process the data accordingly.
		/// </summary>
		/// <param name="command"></param>
		/// <param name="named_object"></param>
		public void AddParameterToCommand(SqlCommand command, KeyValuePair<string, object> named_object)
		{
			Type baseType = named_object.Value?.GetType();
			if (baseType != null)
			{
				if(baseType != typeof(byte[]) && (baseType.IsArray || baseType.ImplementsIEnumerable()))
				{
					AddArrayParametersDynamically(
						command,
						named_object,
						baseType.IsArray ? baseType.GetElementType() : baseType.GetGenericArguments().Single()
					);
					return;
				}
			}

            command.Parameters.AddWithValue(named_object.Key, named_object.Value ?? DBNull.Value);
		}

        public void AddArrayParametersDynamically(SqlCommand command, KeyValuePair<string, object> named_object, Type elementType)
        {
            try
            {
                GetType()
                    .GetMethod("AddEnumerableParameters")
                    .MakeGenericMethod(elementType)
                    .Invoke(this, new object[]{
                            command,
                            named_object.Key,
                            named_object.Value
                        });
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        public void AddEnumerableParameters<T>(SqlCommand command, string paramName, IEnumerable<T> enumerable)
        {
            //Check that the enumerable has items
            if (!enumerable.Any())
            {
                throw new Exception($"The value of the parameter with key {paramName} is of an array or IEnumerable type, but its value did not contain any elements");
            }

            //Name stripping and cleanup
            paramName = paramName.StartsWith("@") ? paramName : $"@{paramName}";

            //Iterate through the enumerables to create string of parameter names
            var results = string.Join(", ", enumerable.Select((elementValue, index) =>
            {
                var elementName = $"{paramName}{index}";

                command.Parameters.AddWithValue(elementName, elementValue);

                return elementName;
            }));

            //Replace references to original parameter in the query with the list of new parameters
            command.CommandText =
                System.Text.RegularExpressions.Regex.Replace(command.CommandText, $@"{paramName}\b", results);
        }

        /// <summary>
        /// Helper function to convert a string into a
        /// database safe value by escaping single quotes.
        /// </summary>
        /// <param name="stringToMakeDatabaseSafe">Value to make safe.</param>
        /// <returns>Safe string value.</returns>
        public string SafeString(string stringToMakeDatabaseSafe)
		{
			return System.Text.RegularExpressions.Regex.Replace(stringToMakeDatabaseSafe, @"'", @"''");
		}

		/// <summary>
		/// Escapes a name for use inside square brackets.
		/// </summary>
		/// <param name="identifier">The name to escape.</param>
		/// <returns>The escaped name.</returns>
		private static string EscapeIdentifier(string identifier)
		{
			return identifier?.Replace("]", "]]");
		}

		/// <summary>
		/// Will run an insert query based on the passed in data.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		/// <param name="columnsAndValues">Columns and values.</param>
		/// <returns></returns>
		public ConstructedQuery CreateInsertQuery(string tableName, Dictionary<string, object> columnsAndValues)
		{
			return CreateInsertQuery("dbo", tableName, columnsAndValues, null);
		}

		/// <summary>
		/// Will run an insert query based on the passed in data.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		/// <param name="columnsAndValues">Columns and values.</param>
		/// <returns></returns>
		public ConstructedQuery CreateInsertQuery(string schemaName, string tableName, Dictionary<string, object> columnsAndValues)
		{
			return CreateInsertQuery(schemaName, tableName, columnsAndValues, null);
		}

		/// <summary>
		/// Will run an insert query based on the passed in data.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		/// <param name="columnsAndValues">Columns and values.</param>
		/// <param name="output">Fields to return on successful insert.</param>
		/// <returns></returns>
		public ConstructedQuery CreateInsertQuery(string tableName, Dictionary<string, object> columnsAndValues, IEnumerable<string> output)
		{
			return CreateInsertQuery("dbo", tableName, columnsAndValues, output);
		}

		/// <summary>
		/// Will run an insert query based on the passed in data.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		/// <param name="columnsAndValues">Columns and values.</param>
		/// <param name="output">Fields to return on successful insert.</param>
		/// <returns></returns>
		public ConstructedQuery CreateInsertQuery(string schemaName, string tableName, Dictionary<string, object> columnsAndValues, IEnumerable<string> output)
		{
			System.Text.StringBuilder statement = new System.Text.StringBuilder();
			statement.Append("INSERT INTO [" + EscapeIdentifier(schemaName) + "].[" + EscapeIdentifier(tableName) + "] (");
			string columns = string.Empty;

			foreach (KeyValuePair<string, object> pair in columnsAndValues)
			{
				columns = columns + ", [" + EscapeIdentifier(pair.Key) + "]\n";
			}
			statement.Append(columns.Substring(2));
			statement.Append(")");
			if (output != null)
			{
				statement.Append(" OUTPUT ");
				IEnumerable<string> outputToAppend = output.Select(a => "inserted." + a);
				statement.Append(string.Join(",", outputToAppend));
			}
			statement.Append(" VALUES (");

			columns = string.Empty;
			foreach (KeyValuePair<string, object> pair in columnsAndValues)
			{
				columns = columns + ", @" + pair.Key + "\n";
			}

			statement.Append(columns.Substring(2));
			statement.Append(");");

			Dictionary<string, object> sqlObject = new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> item in columnsAndValues)
			{
				sqlObject.Add("@" + item.Key, item.Value == null ? DBNull.Value : item.Value);
			}

			return new ConstructedQuery() { Query = statement.ToString(), Values = sqlObject };
		}

        /// <summary>
        /// Will run an update query based on the passed in data.
        /// This function will only include one where clause.
        /// </summary>
        /// <param name="tableName">The table name.</param>
        /// <param name="columnsAndValues">Columns and values.</param>
        /// <returns></returns>
        public ConstructedQuery CreateUpdateQuery(string tableName, Dictionary<string, object> columnsAndValues)
		{
			return CreateUpdateQuery("dbo", tableName, columnsAndValues, null);
		}

		/// <summary>
		/// Will run an update query based on the passed in data.
		/// This function will only include one where clause.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		/// <param name="columnsAndValues">Columns and values.</param>
		/// <returns></returns>
		public ConstructedQuery CreateUpdateQuery(string schemaName, string tableName, Dictionary<string, object> columnsAndValues)
		{
			return CreateUpdateQuery(schemaName, tableName, columnsAndValues, null);
		}

		/// <summary>
		/// Will run an update query based on the passed in data.
		/// This function will only include one where clause.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		/// <param name="columnsAndValues">Columns and values.</param>
		/// <param name="andClause">Fields to include on the where clause.</param>
		/// <returns></returns>
		public ConstructedQuery CreateUpdateQuery(string tableName, Dictionary<string, object> columnsAndValues, Dictionary<string, object> andClause)
		{
            return CreateUpdateQuery("dbo", tableName, columnsAndValues, andClause);
		}

		/// <summary>
		/// Will run an update query based on the passed in data.
		/// This function will only include one where clause.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		/// <param name="columnsAndValues">Columns and values.</param>
		/// <param name="andClause">Fields to include on the where clause.</param>
		/// <returns></returns>
		public ConstructedQuery CreateUpdateQuery(string schemaName, string tableName, Dictionary<string, object> columnsAndValues, Dictionary<string, object> andClause)
		{
			System.Text.StringBuilder statement = new System.Text.StringBuilder();
			ConstructedQuery result = new ConstructedQuery();
			statement.Append("UPDATE ");
			statement.Append("[");
			statement.Append(EscapeIdentifier(schemaName));
			statement.Append("].[");
			statement.Append(EscapeIdentifier(tableName));
			statement.Append("]");
			statement.Append(" SET ");
			string columns = string.Empty;

			foreach (KeyValuePair<string, object> pair in columnsAndValues)
			{
				columns = columns + ", [" + EscapeIdentifier(pair.Key) + "] = @" + pair.Key + "\n";
			}

			statement.Append(columns.Substring(2));

			foreach (KeyValuePair<string, object> pair in columnsAndValues)
			{
				result.Values.Add("@" + pair.Key, (pair.Value == null) ? DBNull.Value : pair.Value);
			}

			statement.Append(CreateWhereQuery(result, andClause));
			statement.Append(";");
			result.Query = statement.ToString();
			return result;
		}

		/// <summary>
		/// Create a Select single table query based on the options passed in.
		/// </summary>
		/// <param name="queryOptions">The options for the query.</param>
		/// <returns></returns>
		public ConstructedQuery CreateSelectQuery(IQueryOptions queryOptions)
        {
            SQLQueryOptions options = (SQLQueryOptions)queryOptions;

            if (options == null)
            {
                throw new InvalidCastException("SQLDatabaseObject expected a SQLQueryOptions object.");
            }

            string schema = queryOptions.Select?.Schema ?? string.Empty;

			if (string.IsNullOrWhiteSpace(schema))
			{
				schema = "dbo";
            }

			ConstructedQuery resultQuery = !string.IsNullOrWhiteSpace(queryOptions.Select.Query)
				? new ConstructedQuery(queryOptions.Select.Query)
                : CreateSelectQuery(schema, queryOptions.Select.From, queryOptions.Select.Columns);

			resultQuery.Query = resultQuery.Query.Insert(0, queryOptions.Predefinition + " ");
            if (resultQuery.Query.Last() == ';')
			{
				resultQuery.Query = resultQuery.Query.Remove(resultQuery.Query.Count() - 1, 1);
			}

			foreach (SQLJoinType join in queryOptions.Select.Joins)
			{
				resultQuery.Query += $" {join.GetJoinString()} ";
			}

			// This is a special case for queries that only return a count...
			// We don't want to wrap those counts in extra selects, otherwise the collection counts the selects!
			// Wrapping in extra selects is better anyway so don't do it unless required
            resultQuery.Query = queryOptions.Select.Columns.Count == 1 && queryOptions.Select.Columns[0].ToLower().Contains("count")
				? $"{resultQuery.Query} {queryOptions.LiteralFilter}"
                : $"SELECT * FROM ({resultQuery.Query} {queryOptions.LiteralFilter}) adatatable";

            string conditions = CreateWhereQuery(resultQuery, options);
			resultQuery.Query += conditions;

			if (queryOptions.Group.GroupBy.Count > 0)
			{
				resultQuery.Query += " GROUP BY ";
				foreach (var group in queryOptions.Group.GroupBy)
				{
					resultQuery.Query += $" [{EscapeIdentifier(group)}] ";
				}
			}

			if (queryOptions.Sort.SortBy.Count > 0)
			{
				resultQuery.Query += " ORDER BY ";
				foreach (var sort in queryOptions.Sort.SortBy)
				{
					resultQuery.Query += $" [{EscapeIdentifier(sort.ColumnName)}] {sort.GetDirection()}";
					if (queryOptions.Sort.SortBy.Count > 1 && sort != queryOptions.Sort.SortBy.Last())
					{
						resultQuery.Query += ",";
					}
				}
			}

			if (queryOptions.Take > 0)
			{
				if (queryOptions.Sort.SortBy.Count == 0)
				{
					resultQuery.Query += " ORDER BY (SELECT NULL)";
				}

				resultQuery.Query += $" OFFSET {Math.Max(0, queryOptions.Skip)} ROWS FETCH NEXT {queryOptions.Take} ROWS ONLY;";
			}

            return resultQuery;
        }

        /// <summary>
        /// Create a select query for the table.
        /// </summary>
        /// <param name="tableName">The table name.</param>
        /// <returns></returns>
        public ConstructedQuery CreateSelectQuery(string tableName)
		{
            return CreateSelectQuery("dbo", tableName, null, null);
        }

		/// <summary>
		/// Create a select query for the table.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		/// <returns></returns>
		public ConstructedQuery CreateSelectQuery(string schemaName, string tableName)
		{
			return CreateSelectQuery(schemaName, tableName, null, null);
		}

		/// <summary>
		/// Create a select query for the table.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		/// <param name="andClause">Fields to include on the where clause.</param>
		/// <returns></returns>
		public ConstructedQuery CreateSelectQuery(string tableName, Dictionary<string, object> andClause)
		{
			return CreateSelectQuery("dbo", tableName, null, andClause);
		}

		/// <summary>
		/// Create a select query for the table.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		/// <param name="andClause">Fields to include on the where clause.</param>
		/// <returns></returns>
		public ConstructedQuery CreateSelectQuery(string schemaName, string tableName, Dictionary<string, object> andClause)
		{
			return CreateSelectQuery(schemaName, tableName, null, andClause);
		}

		/// <summary>
		/// Create a select query for the table.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		/// <param name="columns">Columns to select.</param>
		/// <returns></returns>
		public ConstructedQuery CreateSelectQuery(string tableName, IEnumerable<string> columns)
		{
			return CreateSelectQuery("dbo", tableName, columns, null);
		}

		/// <summary>
		/// Create a select query for the table.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		/// <param name="columns">Columns to select.</param>
		/// <returns></returns>
		public ConstructedQuery CreateSelectQuery(string schemaName, string tableName, IEnumerable<string> columns)
		{
			return CreateSelectQuery(schemaName, tableName, columns, null);
		}

		/// <summary>
		/// Create a select query for the table.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		/// <param name="columns">Columns to select.</param>
		/// <param name="andClause">Fields to include on the where clause.</param>
		/// <returns></returns>
		public ConstructedQuery CreateSelectQuery(string tableName, IEnumerable<string> columns, Dictionary<string, object> andClause)
		{
			return CreateSelectQuery("dbo", tableName, columns, andClause);
		}

		/// <summary>
		/// Create a select query for the table.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		/// <param name="columns">Columns to select.</param>
		/// <param name="andClause">Fields to include on the where clause.</param>
		/// <returns></returns>
		public ConstructedQuery CreateSelectQuery(string schemaName, string tableName, IEnumerable<string> columns, Dictionary<string, object> andClause)
		{
			ConstructedQuery result = new ConstructedQuery();

			System.Text.StringBuilder statement = new System.Text.StringBuilder();
			statement.Append(" SELECT ");
			if (columns == null || !columns.Any())
			{
				statement.Append(" * ");
			}
			else
			{
				System.Text.StringBuilder sq = new System.Text.StringBuilder();
				foreach (string item in columns)
				{
					sq.Append(", " + item);
				}

				statement.Append(sq.ToString().Substring(2));
			}

			statement.Append(" FROM ");
			statement.Append("[");
			statement.Append(EscapeIdentifier(schemaName));
			statement.Append("].[");

			if (tableName.Contains(" "))
			{
				string[] split = tableName.Split(' ');
				statement.Append(EscapeIdentifier(split[0]));
				statement.Append("]");
				statement.Append(tableName.Remove(0, split[0].Length));
			}
			else
			{
				statement.Append(EscapeIdentifier(tableName));
				statement.Append("]");
			}

			statement.Append(CreateWhereQuery(result, andClause));
			result.Query = statement.ToString();
			return result;
		}

		/// <summary>
		/// Helper function to recurse through a query basic query and add values into it.
		/// </summary>
		/// <param name="item">Item to use for where clause.</param>
		/// <param name="builder">The string builder we are attaching too.</param>
		/// <param name="query">The query we are adding values too.</param>
		/// <param name="depth">The depth of the conjunction.</param>
		private void recursiveWhereClause(FilterOption item, System.Text.StringBuilder builder, ConstructedQuery query, int depth = 0)
		{
			string clauseName = (item.UseUnsafeLiteral ? "" : "@Condition") + item.Left;
			clauseName = clauseName.Replace("[", "");
			clauseName = clauseName.Replace("]", "");
			clauseName = clauseName.Replace(".", "");

			int resolver = 0;
			while (query.Values.ContainsKey(clauseName))
			{
				clauseName = $"@Condition{resolver}{item.Left}".Replace("[", "").Replace("]", "").Replace(".", "");
				++resolver;
			}

			// Conjunction if other where clauses already performed.
			if (depth > 0)
			{
				builder.Append($" {item.GetConjunction()} ");
			}

			// This is called with the bracket already attached.
			if (item.Left[0] == '[')
			{
				builder.Append(item.Left);
			}
			else
			{
				if (!item.UseUnsafeLiteral)
				{
					builder.Append("[");
				}

				builder.Append(item.UseUnsafeLiteral ? item.Left : EscapeIdentifier(item.Left));

				if (!item.UseUnsafeLiteral)
				{
					builder.Append("]");
				}
			}

			builder.Append($" {item.GetOperator(query)} ");

			// Special operators take their own special markers/values so no need to append anything.
			if (item.Operator != Operators.Contains
				&& item.Operator != Operators.DoesNotContain
				&& item.Operator != Operators.StartsWith
				&& item.Operator != Operators.EndsWith
				&& item.Operator != Operators.In
				&& item.Operator != Operators.NotIn
				&& item.Operator != Operators.NotInQuery)
			{
				if (item.UseUnsafeLiteral)
				{
					builder.Append(item.Right);
				}
				else
				{
					builder.Append(clauseName);
					query.Values.Add(clauseName, item.Right);
				}
			}

			// The recursion!
			foreach (FilterOption filter in item.SubConditions)
			{
				recursiveWhereClause(filter, builder, query, depth + 1);
			}
		}

		/// <summary>
		/// Creates a where query based off of the options.
		/// </summary>
		/// <param name="options">Query options</param>
		/// <returns></returns>
		public string CreateWhereQuery(ConstructedQuery query, SQLQueryOptions options)
		{
			// Start a string builder.
			System.Text.StringBuilder statement = new System.Text.StringBuilder();

			if (options != null && options.Filter.Filters != null && options.Filter.Filters.Any())
			{
				// Loop through all the filter down the tree.
				for (int itemIndex = 0; itemIndex < options.Filter.Filters.Count; ++itemIndex)
				{
					// Get the specific item.
					FilterOption item = options.Filter.Filters[itemIndex];

					if (itemIndex > 0)
					{
						statement.Append($" {item.GetConjunction()} ");
					}
					else
					{
						statement.Append(" WHERE ");
					}

					// Wrap the whole conjunction in parenthesis.
					statement.Append(" ( ");
					recursiveWhereClause(item, statement, query);
					statement.Append(" ) ");
				}
			}

			return statement.ToString();
		}

		/// <summary>
		/// Creates a where clause from the passed in fields.
		/// </summary>
		/// <param name="query">The query the values are added to.</param>
		/// <param name="andClause">Fields to include on the where clause.</param>
		/// <returns></returns>
		public string CreateWhereQuery(ConstructedQuery query, Dictionary<string, object> andClause)
		{
			System.Text.StringBuilder statement = new System.Text.StringBuilder();
			if (andClause != null && andClause.Count > 0)
			{
				statement.Append(" WHERE ");

				foreach (KeyValuePair<string, object> pair in andClause)
				{
					string clauseName = "@Condition" + pair.Key;

					if (pair.Key[0] == '[')
					{
						statement.Append(pair.Key);
					}
					else
					{
						statement.Append("[");
						statement.Append(EscapeIdentifier(pair.Key));
						statement.Append("]");
					}

					Type baseType = pair.Value?.GetType();
					bool isEnumerable = baseType != null && baseType != typeof(byte[]) && (baseType.IsArray || baseType.ImplementsIEnumerable());
					if (isEnumerable)
					{
						IEnumerable<object> itemList = ((IEnumerable)pair.Value).Cast<object>();
						if (!itemList.Any())
						{
							throw new Exception($"The value of the parameter with key {pair.Key} is of an array or IEnumerable type, but its value did not contain any elements");
						}

						statement.Append(" IN (");

						//Iterate through the enumerables to create string of parameter names
						string results = string.Join(", ", itemList.Select((elementValue, index) =>
						{
							var elementName = $"{clauseName}{index}";

							query.Values.Add(elementName, elementValue);

							return elementName;
						}));

						statement.Append(results);
						statement.Append(")");
					}
					else
					{
						statement.Append(" = ");
						statement.Append(clauseName);
						query.Values.Add(clauseName, pair.Value);
					}
					statement.Append(" AND ");
				}
				//Removes the trailing ' AND ' at the end of the query.
				statement.Remove(statement.Length - 5, 5);
            }

			statement.Append(";");

            return statement.ToString();
		}

		/// <summary>
		/// Create a basic deletion query.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		/// <returns></returns>
		public ConstructedQuery CreateDeletionQuery(string tableName)
		{
			return CreateDeletionQuery("dbo", tableName, null);
		}

		/// <summary>
		/// Create a basic deletion query.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		/// <returns></returns>
		public ConstructedQuery CreateDeletionQuery(string schemaName, string tableName)
		{
			return CreateDeletionQuery(schemaName, tableName, null);
		}

		/// <summary>
		/// Create a deletion query using a specific where clause.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		/// <param name="andClause">Fields to include on the where clause.</param>
		/// <returns></returns>
		public ConstructedQuery CreateDeletionQuery(string tableName, Dictionary<string, object> andClause)
		{
			return CreateDeletionQuery("dbo", tableName, andClause);
		}

		/// <summary>
		/// Create a deletion query using a specific where clause.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		/// <param name="andClause">Fields to include on the where clause.</param>
		/// <returns></returns>
		public ConstructedQuery CreateDeletionQuery(string schemaName, string tableName, Dictionary<string, object> andClause)
		{
			ConstructedQuery query = new ConstructedQuery();
			System.Text.StringBuilder statement = new System.Text.StringBuilder();

			statement.Append("DELETE FROM ");
			statement.Append("[");
			statement.Append(EscapeIdentifier(schemaName));
			statement.Append("].[");
			statement.Append(EscapeIdentifier(tableName));
			statement.Append("]");
			statement.Append(CreateWhereQuery(query, andClause));
			statement.Append(";");

			query.Query = statement.ToString();
			return query;
		}

		/// <summary>
		/// Create a query to return last insert id.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		/// <returns></returns>
		/// <remarks>Query retrieve last inserted for SQL Server uses IDENT_CURRENT.</remarks>
		public string GetLastInsertPrimaryKeyQuery(string tableName)
		{
			return GetLastInsertPrimaryKeyQuery("dbo", tableName);
		}

		/// <summary>
		/// Create a query to return last insert id.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		/// <returns></returns>
		/// <remarks>Query retrieve last inserted for SQL Server uses IDENT_CURRENT.</remarks>
		public string GetLastInsertPrimaryKeyQuery(string schemaName, string tableName)
		{
            return "select IDENT_CURRENT('" + SafeString("[" + EscapeIdentifier(schemaName) + "].[" + EscapeIdentifier(tableName) + "]") + "')";
        }

        /// <summary>
        /// Clone function to create a copy.
        /// </summary>
        /// <returns></returns>
        public object Clone()
		{
			return new SQLDatabaseObjectParallel(Core, DatabaseName + "_Clone", Connection.Clone() as SqlDatabaseConnection);
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// Rebuild the connection.
		/// </summary>
		public void RebuildConnection()
		{
			ValidationResult result = SQLConnection.Validate();
			if (result.Valid)
			{
				_isActive = true;
				return;
			}

			ApplicationException e = new ApplicationException("Invalid connection string.");
			e.Data.Add("Result", result);

			_isActive = false;
			throw e;
		}

		/// <summary>
		/// Helper function to make sure where is at the front of the where clause.
		/// </summary>
		/// <param name="whereClause"></param>
		/// <returns></returns>
		public string AddWhere(string whereClause)
		{
			if (!whereClause.ToLower().Contains("where"))
			{
				return "where " + whereClause;
			}

			return whereClause;
		}

		/// <summary>
		/// Helper function to clone only the connection.
		/// </summary>
		/// <returns></returns>
		[Obsolete("Please used the default clone method.", true)]
		public IDatabaseObject CloneConnection()
		{
			return new SQLDatabaseObjectParallel(Core, "ClonedDatabase", Connection as SqlDatabaseConnection);
		}

		/// <summary>
		/// Static function to return watching date.
		/// </summary>
		public DateTime GetSqlMinDate
		{
			get { return new DateTime(1753, 1, 1); }
		}

		/// <summary>
		/// Runs the query as part of a transaction. This should only be used with queries that alter tables
		/// </summary>
		/// <param name="query"></param>
		/// <param name="maxRetries"></param>
		[ExcludeFromCodeCoverage]
		DataTable IDatabaseObject.FillTableAsTransaction(string query, int maxRetries)
		{
			DataTable table = new DataTable();
			bool completed = false;

			for (int attempt = 0; attempt < maxRetries; ++attempt)
			{
				using (SqlConnection con = new SqlConnection(Connection.GetConnectionString()))
				{
					con.Open();
					System.Data.SqlClient.SqlTransaction transaction = con.BeginTransaction();
					try
					{
						using (SqlCommand cmd = new SqlCommand(query, con))
						using (SqlDataAdapter msda = new SqlDataAdapter(cmd))
						{
							cmd.CommandTimeout = SQLConnection.ConnectionTimeout;
							msda.SelectCommand.Transaction = transaction;
							msda.Fill(table);
						}

						transaction.Commit();
						completed = true;
					}
					catch (SqlException e)
					{
						transaction.Rollback();

						// 1205 is a deadlock; retry unless this was the last attempt.
						if (e.Number != 1205 || attempt == maxRetries - 1)
						{
							throw new LordenixDatabaseException(Connection, e, "Error executing query.", query);
						}
					}
					catch (Exception e)
					{
						throw new LordenixDatabaseException(Connection, e, "Error executing query.", query);
					}
					finally
					{
						con.Close();
					}
				}

				if (completed)
				{
					return table;
				}

				System.Threading.Thread.Sleep(250);
			}

			return table;
		}

		/// <summary>
		/// Runs the query as part of a transaction. This should only be used with queries that alter tables
		/// </summary>
		/// <param name="query"></param>
		/// <param name="data"></param>
		/// <param name="maxRetries"></param>
		[ExcludeFromCodeCoverage]
		DataTable IDatabaseObject.FillTableAsTransaction(string query, Dictionary<string, object> data, int maxRetries)
		{
			DataTable table = new DataTable();
			bool completed = false;

			for (int attempt = 0; attempt < maxRetries; ++attempt)
			{
				using (SqlConnection con = new SqlConnection(Connection.GetConnectionString()))
				{
					con.Open();
					System.Data.SqlClient.SqlTransaction transaction = con.BeginTransaction();
					try
					{
						using (SqlCommand cmd = new SqlCommand(query, con))
						using (SqlDataAdapter msda = new SqlDataAdapter(cmd))
						{
							cmd.CommandTimeout = SQLConnection.ConnectionTimeout;

							foreach (KeyValuePair<string, object> pair in data)
							{
								msda.SelectCommand.Parameters.AddWithValue(pair.Key, pair.Value ?? DBNull.Value);
							}

							msda.SelectCommand.Transaction = transaction;
							msda.Fill(table);
						}

						transaction.Commit();
						completed = true;
					}
					catch (SqlException e)
					{
						transaction.Rollback();

						// 1205 is a deadlock; retry unless this was the last attempt.
						if (e.Number != 1205 || attempt == maxRetries - 1)
						{
							throw new LordenixDatabaseException(Connection, e, "Error executing query.", query, data);
						}
					}
					catch (Exception e)
					{
						throw new LordenixDatabaseException(Connection, e, "Error executing query.", query, data);
					}
					finally
					{
						con.Close();
					}
				}

				if (completed)
				{
					return table;
				}

				System.Threading.Thread.Sleep(250);
			}

			return table;
		}

		/// <summary>
		/// Quick function to run a SqlCommand
		/// </summary>
		/// <param name="sqlCommand">Command to run</param>
		/// <returns></returns>
		public DataTable FillTable(SqlCommand sqlCommand)
		{
			DataTable table = new DataTable();
			using (SqlConnection con = new SqlConnection(Connection.GetConnectionString()))
			{
				sqlCommand.Connection = con;
				sqlCommand.CommandTimeout = SQLConnection.ConnectionTimeout;

				using (SqlDataAdapter msda = new SqlDataAdapter(sqlCommand))
				{
					try
					{
						msda.Fill(table);
					}
					catch (Exception e)
					{
						throw new LordenixDatabaseException(Connection, e, "Error executing query.");
					}
				}
			}

			return table;
		}

		/// <summary>
		/// Quick function to run a SqlCommand
		/// </summary>
		/// <param name="sqlCommand">Command to run</param>
		/// <returns></returns>
		public async Task<DataTable> FillTableAsync(SqlCommand sqlCommand)
		{
			DataTable dt = new DataTable();

			using (SqlConnection con = new SqlConnection(Connection.GetConnectionString()))
			using (sqlCommand)
			{
				sqlCommand.Connection = con;
				sqlCommand.CommandTimeout = con.ConnectionTimeout;

				try
				{
					await sqlCommand.Connection.OpenAsync().ConfigureAwait(false);
					dt.BeginLoadData();
					dt.Load(await sqlCommand.ExecuteReaderAsync().ConfigureAwait(false));
					dt.EndLoadData();
				}
				catch (Exception e)
				{
					throw new LordenixDatabaseException(Connection, e, "Error executing query.", sqlCommand.CommandText);
				}
				finally
				{
					sqlCommand.Connection.Close();
				}
			}

			return dt;
		}
	}
}
