using TorviVan.Controllers;
using DimensionBackEnd.Models;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Description;

namespace DimensionBackEnd.Controllers
{
    /// <summary>
    /// /Api for Dimension value fields
    /// </summary>
    [RoutePrefix("api/dimensionvaluefield")]
    public class DimensionValueFieldController : BaseApiController
    {
        /// <summary>
        /// Get dimension value field specific based on the dimension id
        /// </summary>
        /// <param name="dimensionId">Dimension id</param>
        [Authorize]
        [HttpGet]
        [Route("{dimensionId}")]
        [ResponseType(typeof(IEnumerable<DimensionValueField>))]
        public System.Net.Http.HttpResponseMessage Get(long dimensionId)
        {
            var values = new DimensionValueField().GetList<DimensionValueField>().Where(w => w.DimensionID == dimensionId);
            return JsonResponse(values, System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// Adds a new dimension value field
        /// </summary>
        /// <param name="dimensionValueField">The dimension value field</param>
        /// <param name="dimensionId">the Dimension id</param>
        [Authorize]
        [HttpPost]
        [Route("{dimensionId}")]
        [ResponseType(typeof(DimensionValueField))]
        public System.Net.Http.HttpResponseMessage Post(long dimensionId, [FromBody] DimensionValueField dimensionValueField)
        {
            dimensionValueField.DimensionID = dimensionId;
            dimensionValueField.Save(false);
            return JsonResponse(dimensionValueField, System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// Update a specific dimension value field
        /// </summary>
        /// <param name="id">Dimension vaue field id</param>
        /// <param name="dimensionId">dimension id</param>
        [Authorize]
        [HttpPut]
        [Route("{id}/{dimensionId}")]
        [ResponseType(typeof(DimensionValueField))]
        public System.Net.Http.HttpResponseMessage Put(long id, long dimensionId, [FromBody] DimensionValueField dimensionValueField)
        {
            if (dimensionValueField != null)
                dimensionValueField.Save(false);
            return JsonResponse(dimensionValueField, System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// Delete a dimension value field
        /// </summary>
        /// <param name="id">Dimension value field</param>
        /// <param name="dimensionId">Dimension vlaue field</param>
        [Authorize]
        [HttpDelete]
        [Route("{id}/{dimensionId}")]
        public System.Net.Http.HttpResponseMessage Delete(long id, long dimensionId)
        {
            var dimensionValueField = new DimensionValueField();
            dimensionValueField.Load(id);
            dimensionValueField.Delete();
            return EmptyJsonResponse(System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// Deletes the dimensions saved values
        /// </summary>
        /// <param name="id">Dimension value id</param>
        [Authorize]
        [HttpGet]
        [Route("deletesavedvalues/{id}")]
        public System.Net.Http.HttpResponseMessage DeleteSavedValues(long id)
        {
            var dimensionValueField = new DimensionValueField();
            dimensionValueField.Load(id);

            var dimensionValues = new DimensionValue().GetList<DimensionValue>().Where(w => w.DimensionId == dimensionValueField.DimensionID);
            foreach (DimensionValue v in dimensionValues)
            {
                v.DeleteValue(dimensionValueField.Name);
            }
                                    
            return EmptyJsonResponse(System.Net.HttpStatusCode.OK);
        }
    }
}
