using TorviVan.Controllers;
using DimensionBackEnd.Models;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Description;

namespace DimensionBackEnd.Controllers
{
    /// <summary>
    /// API For DimensionLinks 
    /// </summary>
    [RoutePrefix("api/dimensionlink")]
    public class DimensionLinkController : BaseApiController
    {
        /// <summary>
        /// Get Dimensions links
        /// </summary>
        [Authorize]
        [HttpGet]
        [ResponseType(typeof(IEnumerable<DimensionLink>))]
        public System.Net.Http.HttpResponseMessage Get()
        {
            
            return JsonResponse(new DimensionLink().GetList<DimensionLink>(), System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// Delete a dimension link
        /// </summary>
        /// <param name="id">DimensionLink id</param>
        [Authorize]
        [HttpDelete]
        public System.Net.Http.HttpResponseMessage Delete(long id)
        {
            var dimensionLink = new DimensionLink();
            dimensionLink.Load(id);
            dimensionLink.Delete();            
            return EmptyJsonResponse(System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// Updates dimension link
        /// </summary>
        /// <param name="id">Dimension link id</param>
        /// <param name="dimensionLink">Dimension link object</param>
        [Authorize]
        [HttpPut]
        [ResponseType(typeof(DimensionLink))]
        public System.Net.Http.HttpResponseMessage Put(long id, [FromBody] DimensionLink dimensionLink)
        {
            if (dimensionLink != null)
                dimensionLink.Save(false);
            return JsonResponse(dimensionLink, System.Net.HttpStatusCode.OK);
        }


        /// <summary>
        /// Adds a specific dimension link
        /// </summary>
        /// <param name="dimensionLink">Dimension link object</param>
        [Authorize]
        [HttpPost]
        [ResponseType(typeof(DimensionLink))]
        public System.Net.Http.HttpResponseMessage Post(DimensionLink dimensionLink)
        {            
            dimensionLink.Save(false);            
            return JsonResponse(dimensionLink, System.Net.HttpStatusCode.OK);
        }
    }
}
