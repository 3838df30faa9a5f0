/*
 * Reads the server name and the current database name behind the given core with two scalar SQL
 * Server queries, and returns them together as a DatabaseInformation.
 */
using Lordenix;
using LicenseV2Models.Models;

namespace LicenseV2ModuleApi.Helpers
{
    public class DatabaseHelper
    {
        private readonly LordenixCore _core;

        public DatabaseHelper(LordenixCore core)
        {
            _core = core;
        }

        public DatabaseInformation GetDatabaseInformation()
        {
            var serverQuery = "SELECT @@ServerName;";
            var dbQuery = "SELECT DB_NAME();";

            return new DatabaseInformation
            {
                Server = _core.Database.RunScalar<string>(serverQuery),
                Name = _core.Database.RunScalar<string>(dbQuery)
            };
        }
    }
}
