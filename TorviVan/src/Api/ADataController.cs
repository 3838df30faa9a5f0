using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using Lordenix;
using Lordenix.AData.Services;
using ElriDex.Models;
using Lordenix.Data;
using Lordenix.Data.Databases;
using TorviVan.Attributes;
using TorviVan.Controllers;

namespace TorviVan.Api
{
    /// <summary>
    /// Any origin, header and method is accepted for cross-origin calls to this controller.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [RoutePrefix("api/Adata")]
    public class ADataController : BaseApiController
    {
        private readonly ADataRequestService service;

        public ADataController()
            : base()
        {
            // Web API builds a controller per request, so each request gets its own service
            // instance.
            service = new ADataRequestService();
        }

        [System.Web.Http.HttpGet]
        [Authorization]
        public HttpResponseMessage Get()
        {
            return Request.CreateResponse(
                HttpStatusCode.OK,
                service.GetODataMetadataByRequests(Request, AuthenticatedUser?.ID ?? -1L),
                // in order to have the response serialized correctly by
                // Newtonsoft, we override the response mimetype
                "application/json");
        }

        /// <summary>
        /// POST returns exactly the same result as GET.
        /// </summary>
        [System.Web.Http.HttpPost]
        [Authorization]
        public HttpResponseMessage Post()
        {
            return Request.CreateResponse(
                HttpStatusCode.OK,
                service.GetODataMetadataByRequests(Request, AuthenticatedUser?.ID ?? -1L),
                // in order to have the response serialized correctly by
                // Newtonsoft, we override the response mimetype
                "application/json");
        }
    }
}
