/*
 * Serves OData reads for entity types whose CLR classes are looked up in
 * ODataModelBuilderHelper.CompiledTypes, returning untyped EDM objects. Each request takes the EDM
 * type from the OData path, finds the compiled CLR type with the same full name, and queries that
 * type's set on a lazily created DbContext. The collection Get applies the request's query options
 * to the database query and maps each row to an IEdmEntityObject, choosing the mapper by whether
 * $select or $expand is present. The keyed Get finds one row and maps it, limited to the raw
 * $select list when one is given.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Lordenix;
using Lordenix.Helpers;
using TorviVan.Attributes;
using TorviVan.OData;
using Lordenix.Data.Databases;
using Lordenix.Data.Databases.MSSQL;
using Lordenix.Helpers.Extentions;
using TorviVan.Models.Exceptions;
using Microsoft.AspNet.OData;
using Microsoft.AspNet.OData.Extensions;
using Microsoft.AspNet.OData.Query;
using Microsoft.AspNet.OData.Routing;
using Microsoft.OData.Edm;

namespace TorviVan.Controllers
{
    public class ODataViewController : Microsoft.AspNet.OData.ODataController
    {
        /// <summary>
        /// Cached so one context is created per controller instance; GetDbContext accepts only
        /// SQLDatabaseObjectParallel, as in BaseODataController.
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

        protected virtual DbContext GetDbContext()
        {
            IDatabaseObject db = GetDatabase();

            if (!(db is SQLDatabaseObjectParallel))
            {
                throw new TorviVanException(
                    "Only database instances of type SQLDatabaseObjectParallel can be used for LINQ to SQL or OData.");
            }

            return ((SQLDatabaseObjectParallel)db).AsQueryable();
        }

        protected virtual IDatabaseObject GetDatabase()
        {
            return ModelCoreProviderHelper.CoreFetcher().Database;
        }

        [Authorization]
        public async Task<EdmEntityObjectCollection> Get()
        {
            var path = Request.ODataProperties().Path;
            var model = Request.GetModel();
            var edmType = path.EdmType;
            var collectionType = edmType as IEdmCollectionType;
            var entityType = edmType.AsElementType() as IEdmEntityType;

            // The CLR type is matched to the EDM entity type by full name, so the compiled type
            // and the model entity must share namespace and name.
            Type clrType =
                ODataModelBuilderHelper.CompiledTypes.FirstOrDefault(x => x.FullName == entityType.FullTypeName());

            // Query options are built by hand for the resolved CLR type, and ApplyTo applies
            // filtering, ordering, paging and projection to the database query.
            var queryOptions = new Microsoft.AspNet.OData.Query.ODataQueryOptions(new ODataQueryContext(model, clrType, path), Request);

            var result = queryOptions.ApplyTo(DbContext.Set(clrType));

            var entityObjects = new List<IEdmEntityObject>();
            // With $select or $expand, ApplyTo yields select-expand wrapper objects instead of CLR
            // instances, so rows need the wrapper mapper.
            var isSelectingSomeColumns = queryOptions.SelectExpand != null;

            // Every row is mapped and buffered in memory before the collection is returned.
            await result.ForEachAsync((object resultRow) =>
            {
                IEdmEntityObject edmEntityObject;
                if (isSelectingSomeColumns)
                {
                    edmEntityObject =
                        ODataSqlViewHelper.MapSelectToEdmEntity(entityType, resultRow as ISelectExpandWrapper);
                }
                else
                {
                    edmEntityObject = ODataSqlViewHelper.MapClrTypeToEdmEntity(entityType, resultRow);
                }
                entityObjects.Add(edmEntityObject);               
            });

            return new EdmEntityObjectCollection(new EdmCollectionTypeReference(collectionType), entityObjects);
        }

        [Authorization]
        public async Task<IEdmEntityObject> Get([FromODataUri] long key)
        {
            var path = Request.ODataProperties().Path;
            var edmType = path.EdmType;
            // On a keyed path the EDM type is the entity type itself, not a collection of it.
            var entityType = edmType as IEdmEntityType;

            Type clrType =
                ODataModelBuilderHelper.CompiledTypes.FirstOrDefault(x => x.FullName == entityType.FullTypeName());          

            object result = null;

            try
            {
                // An InvalidOperationException from the lookup is caught and treated like a
                // missing row, so the method returns null.
                result = await DbContext.Set(clrType).FindAsync(key);
            }
            catch (System.InvalidOperationException) { }

            if (result == null)
            {
                return null;
            }

            var queryOptions = new Microsoft.AspNet.OData.Query.ODataQueryOptions(new ODataQueryContext(Request.GetModel(), clrType, path), Request);

            IEdmEntityObject edmEntityObject;

            // Only a raw $select triggers the column-limited mapping; $expand alone maps the whole
            // entity.
            if (queryOptions.SelectExpand != null && queryOptions.SelectExpand.RawSelect != null)
            {
                Request.ODataProperties().SelectExpandClause = queryOptions.SelectExpand.SelectExpandClause;

                // The raw list is split on commas only, so $select=Name,Price gives "Name" and
                // "Price".
                var selects = queryOptions.SelectExpand.RawSelect.Split(',');
                edmEntityObject = ODataSqlViewHelper.MapClrTypeToEdmEntity(entityType, result, selects);
            }
            else
            {
                edmEntityObject = ODataSqlViewHelper.MapClrTypeToEdmEntity(entityType, result);
            }

            return edmEntityObject;
        }
    }
}
