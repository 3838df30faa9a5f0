using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Lordenix.Data.Databases.LordenixDataProtocol;
using Lordenix.Data.Databases.DatabaseCreation;

namespace Lordenix.Data.Databases
{
    /// <summary>
    /// Implements IDisposable, so whoever creates an instance disposes it. Beyond ICloneable,
    /// CloneConnection returns an already typed copy.
    /// </summary>
    public interface IDatabaseObject : ICloneable, IDisposable
    {
        string DatabaseName { get; }
        IDatabaseConnection Connection { get; }
        bool IsActive { get; }
        LordenixCore Core { get; }
        Exception LastError { get; }
        bool TestDatabase();
        /// <summary>
        /// Checks if the tables present Collection exist, if not it executes the provided scripts to create said table
        /// </summary>
        /// <param name="tableNamesAndCreationScript">A mapping of Table names and their Creation Scripts</param>
        /// <returns></returns>
        bool CheckAndCreateDatabaseTables(string schemaName, Dictionary<string, string> tableNamesAndCreationScript);
        /// <summary>
        /// Checks if the tables present Collection exist, if not it executes the provided scripts to create said table, uses dbo as default schema
        /// </summary>
        /// <param name="tableNamesAndCreationScript">A mapping of Table names and their Creation Scripts</param>
        /// <returns></returns>
        bool CheckAndCreateDatabaseTables(Dictionary<string, string> tableNamesAndCreationScript);
        /// <summary>
        /// Same shape as the table pair above: each key is a function name and each value is its
        /// creation script. One overload takes a schema name.
        /// </summary>
        bool CheckandCreateDatabaseFunctions(string schemaName, Dictionary<string, string> tableNamesAndCreationScript);
        bool CheckandCreateDatabaseFunctions(Dictionary<string, string> tableNamesAndCreationScript);
        /// <summary>
        /// Each key is a procedure name and each value is its creation script. One overload takes a
        /// schema name.
        /// </summary>
        bool CheckandCreateDatabaseProcedures(string schemaName, Dictionary<string, string> procedureNamesAndCreationScript);
        bool CheckandCreateDatabaseProcedures(Dictionary<string, string> procedureNamesAndCreationScript);
        /// <summary>
        /// Each key is a view name and each value is its creation script. One overload takes a
        /// schema name.
        /// </summary>
        bool CheckandCreateDatabaseViews(string schemaName, Dictionary<string, string> tableNamesAndCreationScript);
        bool CheckandCreateDatabaseViews(Dictionary<string, string> tableNamesAndCreationScript);
        /// <summary>
        /// Runs a select query and returns the result as a datatable
        /// </summary>
        /// <param name="query">The select query to run</param>
        /// <returns>The result as a datatable</returns>
        DataTable FillTable(SqlCommand sqlCommand);
        /// <summary>
        /// Runs a select query and returns the result as a datatable
        /// </summary>
        /// <param name="query">The select query to run</param>
        /// <returns>The result as a datatable</returns>
        DataTable FillTable(string query);
        /// <summary>
        /// Runs a select query and returns the result as a datatable
        /// </summary>
        /// <param name="query">The non-sql-injection safe select query to run</param>
        /// <param name="data">The required sanitation data</param>
        /// <returns>The result as a datatable</returns>
        DataTable FillTable(string query, Dictionary<string, object> data);
        /// <summary>
        /// Runs a constructed select query and returns the result as a datatable
        /// </summary>
        /// <param name="query">The constructed select query to run</param>
        /// <returns>The result as a datatable</returns>
        DataTable FillTable(ConstructedQuery query);
        /// <summary>
        /// Runs a select query and returns the result as a datatable
        /// </summary>
        /// <param name="query">The select query to run</param>
        /// <returns>The result as a datatable</returns>
        /// <param name="data">The required sanitation data</param>
        Task<DataTable> FillTableAsync(string query, Dictionary<string, object> data = null);
        /// <summary>
        /// Runs a select query and returns the result as a datatable
        /// </summary>
        /// <param name="query">The select query to run</param>
        /// <returns>The result as a datatable</returns>
        Task<DataTable> FillTableAsync(ConstructedQuery query);
        /// <summary>
        /// Async counterpart of FillTable(SqlCommand). It ties callers to SqlClient commands.
        /// </summary>
        Task<DataTable> FillTableAsync(SqlCommand sqlCommand);
        /// <summary>
        ///  Appends a Datatable after run on a query result
        /// </summary>
        /// <param name="query">The select query to run</param>
        /// <param name="tableToAppendData">The table to append it to</param>
        void AppendToTable(string query, DataTable tableToAppendData);
        /// <summary>
        ///  Appends a Datatable after run on a query result
        /// </summary>
        /// <param name="query">The select query to run</param>
        /// <param name="tableToAppendData">The table to append it to</param>
        /// <param name="data">The required sanitation data</param>
        void AppendToTable(string query, DataTable tableToAppendData, Dictionary<string, object> data);
        /// <summary>
        ///  Appends a Datatable after run on a constructed query result 
        /// </summary>
        /// <param name="query">The select query to run</param>
        /// <param name="tableToAppendData">The table to append it to</param>
        void AppendToTable(ConstructedQuery query, DataTable tableToAppendData);
        /// <summary>
        /// Runs a query without resolving any datum 
        /// </summary>
        /// <param name="query">The query to run</param>
        void Run(string query);
        /// <summary>
        /// Runs a query without resolving any datum 
        /// </summary>
        /// <param name="query">The query to run</param>
        /// <param name="data">The sanitation data to use</param>
        void Run(string query, Dictionary<string, object> data);
        /// <summary>
        /// Runs a constructed query
        /// </summary>
        /// <param name="query">The query to run</param>
        void Run(ConstructedQuery query);
        /// <summary>
        /// Runs an async query without resolving any datum 
        /// </summary>
        /// <param name="query">The query to run</param>
        Task RunAsync(string query);
        /// <summary>
        /// Runs an async query without resolving any datum 
        /// </summary>
        /// <param name="query">The query to run</param>
        /// <param name="data">The sanitation data to use</param>
        Task RunAsync(string query, Dictionary<string, object> data);
        /// <summary>
        /// Runs a constructed query async
        /// </summary>
        /// <param name="query">The query to run</param>
        Task RunAsync(ConstructedQuery query);
        /// <summary>
        /// Runs a query inside a transaction
        /// </summary>
        /// <param name="query">The non-sanitation safe query to run</param>
        void RunAsTransaction(string query);
        /// <summary>
        /// Runs a query inside a transaction
        /// </summary>
        /// <param name="query">The non-sanitation safe query to run</param>
        /// <param name="data">The sanitation data to use</param>
        void RunAsTransaction(string query, Dictionary<string, object> data);

        /// <summary>
        /// Runs a query inside a transaction
        /// </summary>
        /// <param name="query">The non-sanitation safe query to run</param>
        DataTable FillTableAsTransaction(string query, int maxRetries = 10);
        /// <summary>
        /// Runs a query inside a transaction
        /// </summary>
        /// <param name="query">The non-sanitation safe query to run</param>
        /// <param name="data">The sanitation data to use</param>
        DataTable FillTableAsTransaction(string query, Dictionary<string, object> data, int maxRetries = 10);
        /// <summary>
        /// Runs an IDatabase Transaction object
        /// </summary>
        /// <param name="transaction">The transaction object</param>
        void RunTransaction(IDatabaseTransaction transaction);
        /// <summary>
        /// Creates an IDatabase Transaction object
        /// </summary>
        /// <returns>The transaction object</returns>
        IDatabaseTransaction CreateTransaction();
        T RunScalar<T>(string query);
        T RunScalar<T>(string query, Dictionary<string, object> data);
        /// <summary>
        /// Async scalar reads. Data defaults to null when the query has no parameters.
        /// </summary>
        Task<T> RunScalarAsync<T>(string query, Dictionary<string, object> data = null);
        Task<object> RunScalarAsync(string query, Dictionary<string, object> data = null);
        /// <summary>
        /// GetRowCount uses the untyped form and converts the result with ToString and long.Parse,
        /// so a count query must return a number.
        /// </summary>
        object RunScalar(string query);
        object RunScalar(string query, Dictionary<string, object> data);
        /// <summary>
        /// Overloads with and without a schema name, both typed and untyped.
        /// </summary>
        T GetLastInsertPrimaryKey<T>(string tableName);
        T GetLastInsertPrimaryKey<T>(string schemaName, string tableName);
        object GetLastInsertPrimaryKey(string tableName);
        object GetLastInsertPrimaryKey(string schemaName, string tableName);
        string SafeString(string stringToMakeDatabaseSafe);
        /// <summary>
        /// Creates a select query of the following construction SELECT * FROM {tableName}
        /// </summary>
        /// <param name="tableName">The name of the table to create the query on</param>
        /// <returns>A constructed query</returns>
        ConstructedQuery CreateSelectQuery(string tableName);
        /// <summary>
        /// Creates a select query of the following construction SELECT * FROM {tableName}
        /// </summary>
        /// <param name="schemaName">The name of the schema where the table is present</param>
        /// <param name="tableName">The name of the table to create the query on</param>
        /// <returns>A constructed query</returns>
        ConstructedQuery CreateSelectQuery(string schemaName, string tableName);
        /// <summary>
        /// Creates a select query corresponding to query options sent from the front-end or viewmodels or any other
        /// </summary>
        /// <param name="queryOptions">The query options to base the query on</param>
        /// <returns>A constructed query</returns>
        ConstructedQuery CreateSelectQuery(IQueryOptions queryOptions);
        /// <summary>
        /// Creates a select query of the following construction SELECT * FROM {tableName} WHERE ([KEY] [OPERATION] [CLAUSE] AND)
        /// </summary>
        /// <param name="tableName">The name of the table to create the query on</param>
        /// <param name="andClause">A dictionary where the kay is the constraint name and the value is the clause for the constraint</param>
        /// <returns>A constructed query</returns>
        ConstructedQuery CreateSelectQuery(string tableName, Dictionary<string, object> andClause);
        /// <summary>
        /// Creates a select query of the following construction SELECT * FROM {tableName} WHERE ([KEY] [OPERATION] [CLAUSE] AND)
        /// </summary>
        /// <param name="schemaName">The name of the schema where the table is present</param>
        /// <param name="tableName">The name of the table to create the query on</param>
        /// <param name="andClause">A dictionary where the kay is the constraint name and the value is the clause for the constraint</param>
        /// <returns>A constructed query</returns>
        ConstructedQuery CreateSelectQuery(string schemaName, string tableName, Dictionary<string, object> andClause);
        /// <summary>
        /// Creates a select query of the following construction SELECT {columns seperated by ,} FROM {tableName} 
        /// </summary>
        /// <param name="tableName">The name of the table to create the query on</param>
        /// <param name="columns">The columns to look at</param>
        /// <returns>A constructed query</returns>
        ConstructedQuery CreateSelectQuery(string tableName, IEnumerable<string> columns);
        /// <summary>
        /// Creates a select query of the following construction SELECT {columns seperated by ,} FROM {tableName} 
        /// </summary>
        /// <param name="schemaName">The name of the schema where the table is present</param>
        /// <param name="tableName">The name of the table to create the query on</param>
        /// <param name="columns">The columns to look at</param>
        /// <returns>A constructed query</returns>
        ConstructedQuery CreateSelectQuery(string schemaName, string tableName, IEnumerable<string> columns);
        /// <summary>
        /// Creates a select query of the following construction SELECT [COLUMNS[0], [COLUMNS[1], ... [COLUMNS[n FROM {tableName} WHERE ([KEY] = [CLAUSE] AND) 
        /// </summary>
        /// <param name="tableName">The name of the table to create the query on</param>
        /// <param name="columns">The columns to look at</param>
        /// <param name="andClause">A dictionary where the kay is the constraint name and the value is the clause for the constraint</param>
        /// <returns></returns>
        ConstructedQuery CreateSelectQuery(string tableName, IEnumerable<string> columns, Dictionary<string, object> andClause);
        /// <summary>
        /// Creates a select query of the following construction SELECT [COLUMNS[0], [COLUMNS[1], ... [COLUMNS[n FROM {tableName} WHERE ([KEY] = [CLAUSE] AND) 
        /// </summary>
        /// <param name="schemaName">The name of the schema where the table is present</param>
        /// <param name="tableName">The name of the table to create the query on</param>
        /// <param name="columns">The columns to look at</param>
        /// <param name="andClause">A dictionary where the kay is the constraint name and the value is the clause for the constraint</param>
        /// <returns>A constructed query</returns>
        ConstructedQuery CreateSelectQuery(string schemaName, string tableName, IEnumerable<string> columns, Dictionary<string, object> andClause);
        /// <summary>
        /// Creates an insert query of the following construction INSERT INTO {tableName} ({Dictionary.keys ,})OUTPUT INSERTED.{PK name} VALUES ({Dictionary.values ,})
        /// </summary>
        /// <param name="tableName">The name of the table to create the query on</param>
        /// <param name="columnsAndValues">A dictionary with key = column and value = value to be inserted</param>
        /// <returns>A constructed query</returns>
        ConstructedQuery CreateInsertQuery(string tableName, Dictionary<string, object> columnsAndValues);
        /// <summary>
        /// Creates an insert query of the following construction INSERT INTO {tableName} ({Dictionary.keys ,})OUTPUT INSERTED.{PK name} VALUES ({Dictionary.values ,})
        /// </summary>
        /// <param name="schemaName">The name of the schema where the table is present</param>
        /// <param name="tableName">The name of the table to create the query on</param>
        /// <param name="columnsAndValues">A dictionary with key = column and value = value to be inserted</param>
        /// <returns>A constructed query</returns>
        ConstructedQuery CreateInsertQuery(string schemaName, string tableName, Dictionary<string, object> columnsAndValues);
        /// <summary>
        /// Creates an insert query of the following construction INSERT INTO {tableName} ({Dictionary.keys ,}) VALUES ({Dictionary.values ,})
        /// </summary>
        /// <param name="tableName">The name of the table to create the query on</param>
        /// <param name="columnsAndValues">A dictionary with key = column and value = value to be inserted</param>
        /// <returns>A constructed query</returns>
        ConstructedQuery CreateInsertQuery(string tableName, Dictionary<string, object> columnsAndValues, IEnumerable<string> output);
        /// <summary>
        /// Creates an insert query of the following construction INSERT INTO {tableName} ({Dictionary.keys ,}) VALUES ({Dictionary.values ,})
        /// </summary>
        /// <param name="schemaName">The name of the schema where the table is present</param>
        /// <param name="tableName">The name of the table to create the query on</param>
        /// <param name="columnsAndValues">A dictionary with key = column and value = value to be inserted</param>
        /// <returns>A constructed query</returns>
        ConstructedQuery CreateInsertQuery(string schemaName, string tableName, Dictionary<string, object> columnsAndValues, IEnumerable<string> output);
        /// <summary>
        /// Creates an update query of the following construction UPDATE {tableName} SET [Dictionary.key] = [Dictionary.value] ,
        /// </summary>
        /// <param name="tableName">The name of the table to create the query on</param>
        /// <param name="columnsAndValues">A dictionary with key = column and value = value to be inserted</param>
        /// <returns>A constructed query</returns>
        ConstructedQuery CreateUpdateQuery(string tableName, Dictionary<string, object> columnsAndValues);
        /// <summary>
        /// Creates a select query of the following construction UPDATE {tableName} SET [Dictionary.key] = [Dictionary.value] ,
        /// </summary>
        /// <param name="schemaName">The name of the schema where the table is present</param>
        /// <param name="tableName">The name of the table to create the query on</param>
        /// <param name="columnsAndValues">A dictionary with key = column and value = value to be inserted</param>
        /// <returns>A constructed query</returns>
        ConstructedQuery CreateUpdateQuery(string schemaName, string tableName, Dictionary<string, object> columnsAndValues);
        /// <summary>
        /// Creates an update query of the following construction UPDATE {tableName} SET [Dictionary.key] = [Dictionary.value], WHERE ([Key] = [Value] AND)
        /// </summary>
        /// <param name="tableName">The name of the table to create the query on</param>
        /// <param name="columnsAndValues">A dictionary with key = column and value = value to be inserted</param>
        ///  <param name="andClause">A dictionary where the kay is the constraint name and the value is the clause for the constraint</param>
        /// <returns>A constructed query</returns>
        ConstructedQuery CreateUpdateQuery(string tableName, Dictionary<string, object> columnsAndValues, Dictionary<string, object> andClause);

        /// <summary>
        /// Creates an update query of the following construction UPDATE {tableName} SET [Dictionary.key] = [Dictionary.value] WHERE ([Key] = [Value] AND)
        /// </summary>
        /// <param name="schemaName">The name of the schema where the table is present</param>
        /// <param name="tableName">The name of the table to create the query on</param>
        /// <param name="columnsAndValues">A dictionary with key = column and value = value to be inserted</param>
        /// <param name="andClause">A dictionary where the kay is the constraint name and the value is the clause for the constraint</param>
        /// <returns>A constructed query</returns>
        ConstructedQuery CreateUpdateQuery(string schemaName, string tableName, Dictionary<string, object> columnsAndValues, Dictionary<string, object> andClause);
        /// <summary>
        /// Creates a deletion query with the following construction DELETE FROM [table]
        /// </summary>
        /// <param name="tableName">The name of the table where the constraint is present</param>
        /// <returns>A constructed query</returns>
        ConstructedQuery CreateDeletionQuery(string tableName);
        /// <summary>
        /// Creates a deletion query with the following construction DELETE FROM [table]
        /// </summary>
        /// <param name="schemaName">The name of the schema where the table is present</param>
        /// <param name="tableName">The name of the table where the constraint is present</param>
        /// <returns>A constructed query</returns>
        ConstructedQuery CreateDeletionQuery(string schemaName, string tableName);
        /// <summary>
        /// Creates a deletion query with the following construction DELETE FROM [table] WHERE ([Key] = [Value] AND)
        /// </summary>
        /// <param name="tableName">The name of the table where the constraint is present</param>
        /// <param name="andClause">A dictionary with key = column and value = value so we can make the query safe</param>
        /// <returns>A constructed query</returns>
        ConstructedQuery CreateDeletionQuery(string tableName, Dictionary<string, Object> andClause);
        /// <summary>
        /// Creates a deletion query with the following construction DELETE FROM [table] WHERE ([Key] = [Value] AND)
        /// </summary>
        /// <param name="schemaName">The name of the schema where the table is present</param>
        /// <param name="tableName">The name of the table where the constraint is present</param>
        /// <param name="andClause">A dictionary with key = column and value = value so we can make the query safe</param>
        /// <returns>A constructed query</returns>
        ConstructedQuery CreateDeletionQuery(string schemaName, string tableName, Dictionary<string, Object> andClause);
        /// <summary>
        /// Creates a where query for an already constructed query ex. SELECT * FROM [table] WHERE CONTAINS([Value]) = 1 AND([Key] = [Value] AND)
        /// </summary>
        /// <param name="query">The non dangerous query to add a where clause to</param>
        /// <param name="andClause">A dictionary where the kay is the constraint name and the value is the clause for the constraint</param>
        /// <returns>The new where query as a string</returns>
        string CreateWhereQuery(ConstructedQuery query, Dictionary<string, Object> andClause);
        /// <summary>
        /// Returns the query text instead of running it, for use alongside GetLastInsertPrimaryKey.
        /// </summary>
        string GetLastInsertPrimaryKeyQuery(string tableName);
        string GetLastInsertPrimaryKeyQuery(string schemaName, string tableName);
        /// <summary>
        /// This is a property, not a method, despite the Get prefix.
        /// </summary>
        DateTime GetSqlMinDate { get; }
        /// <summary>
        /// Sync and async forms take the same TableMapper.
        /// </summary>
        void CreateTable(TableMapper table);
        Task CreateTableAsync(TableMapper table);
        void RebuildConnection();
        /// <summary>
        /// One overload takes a schema name, the other does not.
        /// </summary>
        bool CheckIfTableExists(string tableName);
        bool CheckIfTableExists(string schemaName, string tableName);
        /// <summary>
        /// Returns IDatabaseObject, whereas ICloneable.Clone returns object.
        /// </summary>
        IDatabaseObject CloneConnection();
    }
}
