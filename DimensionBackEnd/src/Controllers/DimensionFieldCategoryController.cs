/*
 * Serves authorized HTTP endpoints under api/dimensionfieldcategory that list, read, create,
 * update and delete field categories. Each handler builds a DimensionFieldCategory and hands
 * storage to its Load, Save or Delete method. Writes take the owning dimension from the route, not
 * from the body. Every path answers with status OK, either with the model as JSON or with an empty
 * JSON body.
 */
using DimensionBackEnd.Models;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using TorviVan.Controllers;

namespace DimensionBackEnd.Controllers
{
    [RoutePrefix("api/dimensionfieldcategory")]
    public class DimensionFieldCategoryController : BaseApiController
    {
        [Authorize]
        [HttpGet]
        [Route("{dimensionId}")]
        [ResponseType(typeof(DimensionFieldCategory))]
        public HttpResponseMessage Get(long dimensionId)
        {
            // The list comes back from GetList and is filtered in memory. Rows whose nullable
            // DimensionID is null never equal the route value, so they are left out.
            return JsonResponse(new DimensionFieldCategory().GetList<DimensionFieldCategory>().Where(w => w.DimensionID == dimensionId), HttpStatusCode.OK);
        }

        [Authorize]
        [HttpGet]
        [Route("{id}/{dimensionId}")]
        [ResponseType(typeof(DimensionFieldCategory))]
        public HttpResponseMessage Get(long id, long dimensionId)
        {
            var dimensionFieldCategory = new DimensionFieldCategory();
            dimensionFieldCategory.Load(id);
            return JsonResponse(dimensionFieldCategory, HttpStatusCode.OK);
        }

        [Authorize]
        [HttpDelete]
        [Route("{id}/{dimensionId}")]
        public HttpResponseMessage Delete(long id, long dimensionId)
        {
            var dimensionFieldCategory = new DimensionFieldCategory();
            dimensionFieldCategory.Load(id);

            if (dimensionFieldCategory != null)
            {
                dimensionFieldCategory.Delete();
            }

            return EmptyJsonResponse(HttpStatusCode.OK);
        }

        [Authorize]
        [HttpPost]
        [Route("{dimensionId}")]
        [ResponseType(typeof(DimensionFieldCategory))]
        public HttpResponseMessage Post(long dimensionId, DimensionFieldCategory dimensionFieldCategory)
        {
            // A missing body gives an empty OK response rather than an error status.
            if (dimensionFieldCategory == null)
            {
                return EmptyJsonResponse(HttpStatusCode.OK);
            }

            // The route value overrides any DimensionID sent in the body.
            dimensionFieldCategory.DimensionID = dimensionId;

            dimensionFieldCategory.Save(false);

            return JsonResponse(dimensionFieldCategory, HttpStatusCode.OK);
        }

        [Authorize]
        [HttpPut]
        [Route("{id}/{dimensionId}")]
        [ResponseType(typeof(DimensionFieldCategory))]
        public HttpResponseMessage Put(long id, long dimensionId, [FromBody] DimensionFieldCategory dimensionFieldCategory)
        {
            if (dimensionFieldCategory == null)
            {
                return EmptyJsonResponse(HttpStatusCode.OK);
            }

            // Only dimensionId from the route is copied onto the body; the route id is not
            // applied, so the body's own identity is the one saved.
            dimensionFieldCategory.DimensionID = dimensionId;

            dimensionFieldCategory.Save(false);

            return JsonResponse(dimensionFieldCategory, HttpStatusCode.OK);
        }
    }
}
