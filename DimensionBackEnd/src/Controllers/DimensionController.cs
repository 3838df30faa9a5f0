using Lordenix.DataAwareObject;
using TorviVan.Controllers;
using DimensionBackEnd.Models;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Description;

namespace DimensionBackEnd.Controllers
{
    /// <summary>
    /// API for getting, adding and deleting dimensions
    /// </summary>
    [RoutePrefix("api/dimension")]
    public class DimensionController : BaseApiController
    {
        private DimensionController()
        {
        }

        /// <summary>
        /// Get a list of dimensions
        /// </summary>
        [Authorize]
        [HttpGet]
        [ResponseType(typeof(IEnumerable<Dimension>))]
        public System.Net.Http.HttpResponseMessage Get()
        {
            return JsonResponse(new Dimension().GetList<Dimension>(), System.Net.HttpStatusCode.OK);


        }
        /// <summary>
        /// Get a specific dimension
        /// </summary>
        /// <param name="id">Dimension id</param>
        [Authorize]
        [HttpGet]
        [Route("{id}")]
        [ResponseType(typeof(Dimension))]
        public System.Net.Http.HttpResponseMessage Get(long id)
        {
            var dimension = new Dimension();
            dimension.Load(id);
            return JsonResponse(dimension, System.Net.HttpStatusCode.OK);

        }

        /// <summary>
        /// Delete a specific dimension
        /// </summary>
        /// <param name="id">Dimension Id</param>
        [Authorize]
        [HttpDelete]
        [Route("{id}")]
        public System.Net.Http.HttpResponseMessage Delete(long id)
        {
            var dimension = new Dimension();
            dimension.Load(id);
            dimension.DeleteAll();            
            return EmptyJsonResponse(System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// Add a specific dimension
        /// </summary>
        /// <param name="dimension">Dimension object</param>
        [Authorize]
        [HttpPost]
        [ResponseType(typeof(Dimension))]
        public System.Net.Http.HttpResponseMessage Post(Dimension dimension)
        {
            if (dimension != null)
                dimension.Save(false);
            return JsonResponse(dimension, System.Net.HttpStatusCode.OK);
        }
        /// <summary>
        /// Updates a specific dimension
        /// </summary>
        /// <param name="id">Dimension id</param>
        /// <param name="dimension">Dimension Object</param>
        [Authorize]
        [HttpPut]
        [Route("{id}")]
        [ResponseType(typeof(Dimension))]
        public System.Net.Http.HttpResponseMessage Put(long id, [FromBody] Dimension dimension)
        {
            if (dimension != null)
                dimension.Save(false);
            return JsonResponse(dimension, System.Net.HttpStatusCode.OK);
        }    
    }
}
