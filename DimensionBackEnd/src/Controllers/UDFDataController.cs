/*
 * Returns the fields and field categories that carry a LocationID, under two keys of one JSON
 * object.
 */
using Lordenix.DataAwareObject;
using TorviVan.Controllers;
using DimensionBackEnd.Models;
using System.Collections.Generic;
using System.Web.Http;
using System.Linq;

namespace DimensionBackEnd.Controllers
{
    /// <summary>
    /// API for UDF
    /// </summary>
    [RoutePrefix("api/UDFData")]
    public class UDFDataController : BaseApiController
    {
        /// <summary>
        /// Get UDFs
        /// </summary>
        [HttpGet]
        public System.Net.Http.HttpResponseMessage Get()
        {
            // The Where clauses are deferred, so filtering runs when the response is serialized.
            // For example, a field whose LocationID is null is left out.
            Dictionary<string, object> returnData = new Dictionary<string, object>()
            {
                {"Fields", new DimensionValueField().GetList<DimensionValueField>().Where(w => w.LocationID != null) },
                {"FieldCategories", new DimensionFieldCategory().GetList<DimensionFieldCategory>().Where(w => w.LocationID != null) }
            };
            return JsonResponse(returnData, System.Net.HttpStatusCode.OK);
        }
    }
}
