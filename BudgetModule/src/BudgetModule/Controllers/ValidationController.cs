/*
 * Exposes one GET route, ValidateScoaVersions, which builds a ScoaVersionValidationHelper from the
 * controller's Core and returns the helper's result as JSON with status 200. The action carries
 * the Authorization attribute without a permission id.
 */
using System.Diagnostics.CodeAnalysis;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Helpers;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [RoutePrefix("api/ValidationController")]
    public class ValidationController : BaseApiController
    {
        [HttpGet]
        [Route("ValidateScoaVersions")]
        [Authorization]
        [ExcludeFromCodeCoverage]
        public HttpResponseMessage ValidateScoaVersions()
        {
            ScoaVersionValidationHelper helper = new ScoaVersionValidationHelper(Core);

            return JsonResponse(helper.ValidateScoaVersions(), HttpStatusCode.OK);
        }
    }
}
