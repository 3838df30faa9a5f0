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
    /// API for Dimension Locations
    /// </summary>
    [RoutePrefix("api/dimensionlocation")]
    public class DimensionLocationController : BaseApiController
    {
        /// <summary>
        /// Get a list of dimensions locations
        /// </summary>        
        [Authorize]
        [HttpGet]
        [ResponseType(typeof(IEnumerable<DimensionLocation>))]
        public System.Net.Http.HttpResponseMessage Get()
        {            
            return JsonResponse(new DimensionLocation().GetList<DimensionLocation>(), System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// Delete a dimension location
        /// </summary>
        /// <param name="id">the Dimension location id</param>
        [Authorize]
        [HttpDelete]
        public System.Net.Http.HttpResponseMessage Delete(long id)
        {
            var dimensionLocation = new DimensionLocation();
            dimensionLocation.Load(id);
            dimensionLocation.Delete();
            return EmptyJsonResponse(System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// Updates a dimension location
        /// </summary>        
        /// <param name="dimensionLocation">dimension location</param>
        [Authorize]
        [HttpPut]
        [ResponseType(typeof(DimensionLocation))]
        public System.Net.Http.HttpResponseMessage Put([FromBody] DimensionLocation dimensionLocation)
        {
            dimensionLocation.Save(false);            
            return JsonResponse(dimensionLocation, System.Net.HttpStatusCode.OK);
        }


        /// <summary>
        /// Add a dimension lcoation
        /// </summary>
        /// <param name="dimensionLocation">dimension location object</param>
        [Authorize]
        [HttpPost]
        [ResponseType(typeof(DimensionLocation))]
        public System.Net.Http.HttpResponseMessage Post(DimensionLocation dimensionLocation)
        {            
            dimensionLocation.Save(false);            
            return JsonResponse(dimensionLocation, System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// LocationRequest class
        /// </summary>
        public class LocationRequest
        {
            /// <summary>
            /// Location name
            /// </summary>
            public string Name { get; set; }
        }

        /// <summary>
        /// Get a specific dimensions location
        /// </summary>
        /// <param name="locationRequest">Locaiton request</param>
        [Authorize]
        [HttpPost]
        [Route("GetByName")]
        [ResponseType(typeof(DimensionLocation))]
        public System.Net.Http.HttpResponseMessage GetByName([FromBody] LocationRequest locationRequest)
        {
            var list = new DimensionLocation().GetList<DimensionLocation>();
            return JsonResponse( list.Where(w => w.Name == locationRequest.Name).FirstOrDefault(), System.Net.HttpStatusCode.OK);
        }
    }

}
