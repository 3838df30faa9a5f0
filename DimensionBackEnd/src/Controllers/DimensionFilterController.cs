using TorviVan.Controllers;
using DimensionBackEnd.Models;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Description;
using System.Linq;

namespace DimensionBackEnd.Controllers
{
    /// <summary>
    /// Api for DimensionFilters
    /// </summary>
    [RoutePrefix("api/dimensionfilter")]
    public class DimensionFilterController : BaseApiController
    {
        /// <summary>
        /// Update a specific dimension filter
        /// </summary>
        /// <param name="id">dimension id</param>
        /// <param name="dimensionFilter">Dimension filter object</param>
        [Authorize]
        [HttpPut]
        [Route("{id}")]
        [ResponseType(typeof(DimensionFilter))]
        public System.Net.Http.HttpResponseMessage Put(long id, [FromBody] DimensionFilter dimensionFilter)
        {
            if (dimensionFilter != null)
                dimensionFilter.Save(false);
            return JsonResponse(dimensionFilter, System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// Add a specific dimension filter
        /// </summary>
        /// <param name="dimensionFilter">DimensionFilter object</param>
        [Authorize]
        [HttpPost]
        [ResponseType(typeof(DimensionFilter))]
        public System.Net.Http.HttpResponseMessage Post(DimensionFilter dimensionFilter)
        {
            if (dimensionFilter != null)
                dimensionFilter.Save(false);
            return JsonResponse(dimensionFilter, System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// Get a specific dimension filter assigned by dimension id
        /// </summary>
        /// <param name="dimensionId">Dimension Id</param>
        [Authorize]
        [HttpGet]
        [Route("{dimensionId}")]
        [ResponseType(typeof(IEnumerable<DimensionFilter>))]
        public System.Net.Http.HttpResponseMessage Get(long dimensionId)
        {
            var filter = new DimensionFilter().GetList<DimensionFilter>().Where(w => w.DimensionId == dimensionId);
            return JsonResponse(filter, System.Net.HttpStatusCode.OK);
        }
    }
}
