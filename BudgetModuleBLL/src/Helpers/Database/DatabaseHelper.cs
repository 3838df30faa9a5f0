/*
 * Bulk-loads a DataTable into a SQL Server table named by the caller, with an async and a blocking
 * method that take the same steps. Each call opens its own SqlBulkCopy from the core's connection
 * string, maps columns by name, writes all rows and disposes the copier when the write ends.
 */
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Lordenix;

namespace BudgetModule.BLL.Helpers.Database
{
    public static class DatabaseHelper
    {
        //New bulk copy function that takes the table name instead
        public static async Task InsertDataTableAsync(string tableName, DataTable dt, LordenixCore core)
        {
            // KeepNulls writes null cells as NULL instead of letting destination column defaults
            // fill them.
            using (var bulkCopy = new SqlBulkCopy(core.Database.Connection.GetConnectionString(), SqlBulkCopyOptions.KeepNulls))
            {
                bulkCopy.DestinationTableName = $@"dbo.{tableName}";
                // Rows are sent to the server 1000 at a time, so 2500 rows go as three batches.
                bulkCopy.BatchSize = 1000;

                // Columns are mapped by name, so each DataTable column needs a destination column
                // with the same name; destination columns missing from the table get no value from
                // this copy.
                foreach (DataColumn column in dt.Columns) bulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));
                // This renames the caller's DataTable as a side effect.
                dt.TableName = tableName;
                await bulkCopy.WriteToServerAsync(dt);
            }
        }
        public static void InsertDataTable(string tableName, DataTable dt, LordenixCore core)
        {
            using (var bulkCopy = new SqlBulkCopy(core.Database.Connection.GetConnectionString(), SqlBulkCopyOptions.KeepNulls))
            {
                bulkCopy.DestinationTableName = $@"dbo.{tableName}";
                bulkCopy.BatchSize = 1000;

                foreach (DataColumn column in dt.Columns)
                    bulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));
                dt.TableName = tableName;
                bulkCopy.WriteToServer(dt);
            }
        }
    }
}
