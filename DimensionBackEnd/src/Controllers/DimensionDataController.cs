/*
 * Builds one JSON payload holding the full list of every dimension-related model type, each under
 * a fixed key. Dimension values and lookup tables are fetched first and have LoadCustomFields or
 * LoadDatasource called on each item; the other lists go into the dictionary just as fetched.
 */
using Lordenix.DataAwareObject;
using TorviVan.Controllers;
using DimensionBackEnd.Models;
using System.Collections.Generic;
using System.Web.Http;

namespace DimensionBackEnd.Controllers
{
    /// <summary>
    /// Api for dimension data
    /// </summary>
    [RoutePrefix("api/dimensiondata")]
    public class DimensionDataController : BaseApiController
    {
        /// <summary>
        /// Get dimension data
        /// </summary>
        [Authorize]
        [HttpGet]
        public System.Net.Http.HttpResponseMessage Get()
        {
           
            var dimensions = new Dimension().GetList();

            foreach (Dimension dimension in dimensions)
            {
            }

            // The loop changes the items of this list, so the dictionary below stores this
            // variable rather than a fresh GetList call.
            var dimensionValues = new DimensionValue().GetList();
            foreach (DimensionValue dimensionValue in dimensionValues)
            {
                dimensionValue.LoadCustomFields();
            }

            // LoadDatasource runs once per table, so the cost of this request grows with the
            // number of lookup tables.
            var lookups = new LookupTable().GetList();
            foreach(LookupTable lookuptable in lookups)
            {
                lookuptable.LoadDatasource();
            }

            // The keys become the property names of the JSON object the client receives.
            Dictionary<string, object> dimensionData = new Dictionary<string, object>()
            {
                {"Dimensions", dimensions },
                {"Conditions", new Condition().GetList() },
                {"DimensionLinks", new DimensionLink().GetList() },
                {"DimensionValues",dimensionValues },
                {"DimensionFieldCategories", new DimensionFieldCategory().GetList() },
                {"RecordTypes", new RecordType().GetList() },
                {"DimensionValueFields", new DimensionValueField().GetList() },
                {"DimensionFilters", new DimensionFilter().GetList() },
                {"LookupTables", lookups }                
            };
            // The dictionary is serialized with a 200 status.
            return JsonResponse(dimensionData, System.Net.HttpStatusCode.OK);
        }
    }
}
