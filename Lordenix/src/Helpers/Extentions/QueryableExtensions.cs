using System.Data.Entity;
using Lordenix.Data.Databases.MSSQL;
using Lordenix.Data.Queryable;

namespace Lordenix.Helpers.Extentions
{
    public static class QueryableExtensions
    {
        /// <summary>
        /// A read-only Entity Framework context on the same database, for LINQ and OData queries.
        /// </summary>
        public static DbContext AsQueryable(this SQLDatabaseObjectParallel database)
        {
            return new LordenixDbContext(database.Core, database.Connection.GetConnectionString());
        }
    }
}
