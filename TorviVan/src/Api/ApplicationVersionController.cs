/*
 * Serves a read-only list of version entries over HTTP GET, built fresh on each request by
 * VersionDataHelper.
 */
using TorviVan.Controllers;
using TorviVan.Helpers;
using TorviVan.Structs;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using System.Net;
using System.Net.Http;

namespace TorviVan.Api
{
    [EnableCors("*", "*", "*")]
    [RoutePrefix("api/ApplicationVersion")]
    public class ApplicationVersionController : BaseApiController
    {
        [HttpGet]
        [ResponseType(typeof(IEnumerable<VersionData>))]
        public HttpResponseMessage Get()
        {
            // The controller keeps no state of its own and sends the helper's result with status
            // 200.
            return JsonResponse(new VersionDataHelper().GetVersions(), HttpStatusCode.OK);
        }
    }
}
