/*
 * Two read endpoints for lookup tables. Each calls LoadDatasource on every table it returns before
 * serializing, so the datasource contents travel with the table in the JSON.
 */
using Lordenix.DataAwareObject;
using TorviVan.Controllers;
using DimensionBackEnd.Models;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Description;

namespace DimensionBackEnd.Controllers
{
    /// <summary>
    /// API for lookuptable
    /// </summary>
    [RoutePrefix("api/lookuptable")]
    public class LookupTableController : BaseApiController
    {
        /// <summary>
        /// Get Lookup tables
        /// </summary>
        [Authorize]
        [HttpGet]
        [ResponseType(typeof(IEnumerable<LookupTable>))]
        public System.Net.Http.HttpResponseMessage Get()
        {
            // Every lookup table is fetched, with no filtering.
            var lookupTables = new LookupTable().GetList<LookupTable>();
            foreach(LookupTable lookuptable in lookupTables)
            {
                // Each table gets its datasource loaded in turn, one call per table.
                lookuptable.LoadDatasource();
            }

            return JsonResponse(lookupTables, System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// Get a specific lookup table
        /// </summary>
        /// <param name="id">Lookup table id</param>
        [Authorize]
        [HttpGet]
        [ResponseType(typeof(LookupTable))]
        public System.Net.Http.HttpResponseMessage Get(long id)
        {
            var lookup = new LookupTable();
            // Load has to come first, since LoadDatasource then works on the table that was just
            // loaded for this id.
            lookup.Load(id);
            lookup.LoadDatasource();

            return JsonResponse(lookup, System.Net.HttpStatusCode.OK);
        }
    }
}
