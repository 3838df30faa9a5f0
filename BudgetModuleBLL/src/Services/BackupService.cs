/*
 * Writes a full SQL Server backup of the current database to a .bak file in a Backup folder under
 * the application's base directory. The file is named after the database and the local time to the
 * minute.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using Lordenix.Data.Databases;
using Lordenix.Helpers;
using BudgetModule.BLL.Constants;

namespace BudgetModule.BLL.Services
{
    public static class BackupService
    {
        public static void Backup()
        {
            IDatabaseObject ctx = ModelCoreProviderHelper.CoreFetcher().Database;

            String databaseName = ctx.Connection.Database.Replace("\"", "");

            // Two backups in the same minute share a file name, and NOINIT then appends the second
            // backup set to that file instead of overwriting it.
            string backupPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Backup",
                databaseName + "_" + DateTime.Now.ToString("ddMMyyy_HHmm") + ".bak");

            string sqlStatement = "BACKUP DATABASE @databaseName TO  DISK = @backupPath" +
                                  " WITH NOFORMAT, NOINIT,  NAME = @backupName" +
                                  ", SKIP, NOREWIND, NOUNLOAD,  STATS = 10";

            // A separate connection built from the same connection string runs the command, and
            // the using blocks close it.
            using (SqlConnection myConn = new SqlConnection(ctx.Connection.GetConnectionString()))
            using (SqlCommand cmd = myConn.CreateCommand())
            {
                cmd.CommandText = sqlStatement;
                cmd.CommandTimeout = SqlConstants.QueryTimeout;
                cmd.Parameters.AddWithValue("@databaseName", databaseName);
                cmd.Parameters.AddWithValue("@backupPath", backupPath);
                cmd.Parameters.AddWithValue("@backupName", databaseName + "-Full Database Backup");

                myConn.Open();
                cmd.ExecuteNonQuery();
            }
        }
    }
}
