/*
 * Serves dimension values scoped by a dimension id in the route. Reads filter the full list in
 * memory and then call LoadCustomFields on each match. Writes run SaveCustomFields, then
 * Save(false), then LoadCustomFields on the posted object and return it. Delete loads the row by
 * id and removes it.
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
    /// API for manipulating dimension values
    /// </summary>
    [RoutePrefix("api/dimensionvalue")]
    public class DimensionValueController : BaseApiController
    {
        /// <summary>
        /// Partial data dimension value
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("{dimensionId}")]
        [ResponseType(typeof(IEnumerable<DimensionLocation>))]
        public System.Net.Http.HttpResponseMessage Get(long dimensionId)
        {
            // All values are fetched and then filtered in memory. ToList makes the loop and the
            // response share the same instances. For example, dimensionId 7 keeps only values
            // whose DimensionId is 7, and no match gives an empty JSON array.
            var values = new DimensionValue().GetList<DimensionValue>().Where(w => w.DimensionId == dimensionId).ToList();
            foreach(DimensionValue dimensionValue in values)
            {
                // This runs before serialization, so whatever it fills in is part of each returned
                // value.
                dimensionValue.LoadCustomFields();
            }
            return JsonResponse(values, System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// Adds a dimension value
        /// </summary>
        /// <param name="dimensionId">Dimension id</param>
        [Authorize]
        [HttpPost]
        [Route("{dimensionId}")]
        [ResponseType(typeof(DimensionValue))]
        public System.Net.Http.HttpResponseMessage Post(long dimensionId, [FromBody] DimensionValue dimensionValue)
        {            
            // Custom fields are saved before the main Save and reloaded after it, so the response
            // reflects what was stored. There is no null check, so the body must be present.
            dimensionValue.SaveCustomFields();
            dimensionValue.Save(false);
            // The reload makes the returned object match its stored custom fields rather than the
            // raw posted ones.
            dimensionValue.LoadCustomFields();
            return JsonResponse(dimensionValue, System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// Updates a specific dimension value
        /// </summary>
        /// <param name="id">Dimension value id</param>
        /// <param name="dimensionId">DimensionId</param>
        /// <param name="dimensionValue">Dimension value object</param>
        [Authorize]
        [HttpPut]
        [Route("{id}/{dimensionId}")]
        [ResponseType(typeof(DimensionValue))]
        public System.Net.Http.HttpResponseMessage Put(long id, long dimensionId, [FromBody] DimensionValue dimensionValue)
        {            
            // This is the same three-step sequence as Post. The route id and dimensionId are not
            // read here; the body object itself is what gets saved.
            dimensionValue.SaveCustomFields();
            dimensionValue.Save(false);
            dimensionValue.LoadCustomFields();
            return JsonResponse(dimensionValue, System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// Deletes a dimension vlaue
        /// </summary>
        /// <param name="id">Dimension value id</param>
        /// <param name="dimensionId">Dimensiond id</param>
        [Authorize]
        [HttpDelete]
        [Route("{id}/{dimensionId}")]
        public System.Net.Http.HttpResponseMessage Delete(long id, long dimensionId)
        {
            var dimensionValue = new DimensionValue();
            // Only the route id is used; dimensionId plays no part in the delete.
            dimensionValue.Load(id);
            dimensionValue.Delete();            
            // After Delete returns, the response is 200 with an empty JSON body.
            return EmptyJsonResponse(System.Net.HttpStatusCode.OK);
        }
    }

}
