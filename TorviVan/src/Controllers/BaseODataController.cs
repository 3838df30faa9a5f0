/*
 * Exposes an entity type T over OData by reading directly from an Entity Framework DbContext
 * derived from the core's database. The context is created lazily on first access to DbContext and
 * disposed together with the controller. The collection Get returns the whole set and leaves
 * filtering, paging and projection to EnableQuery; the keyed Get looks up a single row by primary
 * key.
 */
using System.Data.Entity;
using Microsoft.AspNet.OData;
using Microsoft.AspNet.OData.Query;
using Lordenix;
using Lordenix.Helpers;
using TorviVan.Attributes;
using Lordenix.Data.Databases;
using Lordenix.Data.Databases.MSSQL;
using Lordenix.Helpers.Extentions;
using TorviVan.Models.Exceptions;
using TorviVan.Helpers;

namespace TorviVan.Controllers
{
    [ApiExceptionHandler]
    public abstract class BaseODataController<T>: Microsoft.AspNet.OData.ODataController where T : class
    {
        /// <summary>
        /// Cached so one context is created per controller instance and reused by all calls.
        /// </summary>
        private DbContext dbContext;

        public DbContext DbContext
        {
            get
            {
                if (dbContext == null)
                {
                    dbContext = GetDbContext();
                }
                return dbContext;
            }
        }

        protected BaseODataController()
            : base()
        {
        }

        protected virtual DbContext GetDbContext()
        {
            IDatabaseObject db = GetDatabase();

            // Only this database type can supply a DbContext; any other type raises a
            // TorviVanException on first use of DbContext.
            if (!(db is SQLDatabaseObjectParallel))
            {
                throw new TorviVanException(
                    "Only database instances of type SQLDatabaseObjectParallel can be used for LINQ to SQL or OData.");
            }

            return ((SQLDatabaseObjectParallel) db).AsQueryable();
        }

        protected virtual IDatabaseObject GetDatabase()
        {
            return ModelCoreProviderHelper.CoreFetcher().Database;
        }

        [EnableQuery]
        public virtual System.Web.Http.IHttpActionResult Get(ODataQueryOptions<T> queryOptions)
        {
            // The set is returned as an IQueryable, so EnableQuery applies the request's query
            // options to the database query.
            var results = DbContext.Set<T>();
            return Ok(results);
        }

        /// <summary>
        /// At most 20 rows are returned per page, and only the listed query options are accepted.
        /// </summary>
        [EnableQuery(PageSize=20, AllowedQueryOptions = AllowedQueryOptions.Filter | AllowedQueryOptions.Expand |
            AllowedQueryOptions.Select | AllowedQueryOptions.OrderBy | AllowedQueryOptions.Top |
            AllowedQueryOptions.Skip | AllowedQueryOptions.Count | AllowedQueryOptions.Format |
            AllowedQueryOptions.SkipToken | AllowedQueryOptions.DeltaToken | AllowedQueryOptions.Apply)]
        public virtual System.Web.Http.IHttpActionResult Get([FromODataUri] long key)
        {
            // Find returns null when no row has this key, and that null is passed to Ok unchanged.
            return Ok(DbContext.Set<T>().Find(key));
        }

        protected override void Dispose(bool disposing)
        {
            DbContext.Dispose();
            base.Dispose(disposing);
        }
    }
}
