/*
 * Collects queries and runs them together in one database transaction. AddQuery only stores
 * queries. Execute opens a new connection from the wrapped SqlDatabaseConnection's connection
 * string, runs the queries in the order added, and commits only if all succeed. The list is not
 * cleared after Execute, so a second call runs every stored query again.
 */
using Lordenix.Data.Databases.MSSQL;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
namespace Lordenix.Data.Databases.MSSQL
{
    public class SqlTransaction : IDatabaseTransaction
    {
        private readonly List<ConstructedQuery> queries;
        private readonly SqlDatabaseConnection connection;

        public SqlTransaction(SqlDatabaseConnection connection)
        {
            this.queries = new List<ConstructedQuery>();
            this.connection = connection;
        }

        /// <summary>
        /// Stores the query with null Values, so Execute binds no parameters for it.
        /// </summary>
        public void AddQuery(string query)
        {
            AddQuery(query, null);
        }
        public void AddQuery(string query, Dictionary<string, object> data)
        {
            var constructedQuery = new ConstructedQuery { Query = query, Values = data };
            this.queries.Add(constructedQuery);
        }
        public void AddQuery(ConstructedQuery query)
        {

            this.queries.Add(query);
        }


        /// <summary>
        /// Any failure rolls back all queries run so far and rethrows the original exception.
        /// </summary>
        public void Execute()
        {
            // This local connection shadows the field, which only supplies the connection string.
            using (var connection = new SqlConnection(this.connection.GetConnectionString()))
            {
                connection.Open();
                var sqlTransaction = connection.BeginTransaction();

                try
                {
                    foreach (var constructedQuery in this.queries)
                    {
                        using (var command = new SqlCommand(constructedQuery.Query, connection, sqlTransaction))
                        {
                            if (constructedQuery.Values != null)
                            {
                                foreach (var d in constructedQuery.Values)
                                {
                                    // Each Values entry becomes a parameter named by its
                                    // dictionary key, so the keys must match the names used in the
                                    // query text.
                                    command.Parameters.AddWithValue(d.Key, d.Value);
                                }
                            }

                            command.ExecuteNonQuery();
                        }
                    }

                    sqlTransaction.Commit();
                }
                catch (Exception)
                {
                    sqlTransaction.Rollback();
                    throw;
                }
                finally
                {
                    connection.Close();
                }
            }
        }
    }
}
