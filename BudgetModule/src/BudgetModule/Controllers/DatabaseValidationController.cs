/*
 * Serves database validation results over HTTP. Each action builds a DatabaseValidationHelper from
 * the controller's Core and returns the helper's result as JSON with status 200. The parameterless
 * GET needs a specific permission. CheckDatabaseIsUpToDate takes databaseVersion from the query
 * string and carries the Authorization attribute with no permission id.
 */
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Helpers;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [RoutePrefix("api/databasevalidation")]
    [ExcludeFromCodeCoverage]
    public class DatabaseValidationController : BaseApiController
    {
        [HttpGet]
        [Authorization("4c37323f-efa0-4cad-82bc-b9f689c6da46")]
        public HttpResponseMessage Get()
        {
            DatabaseValidationHelper helper = new DatabaseValidationHelper(Core);

            var results = helper.GetValidationResults();
            return JsonResponse(results, HttpStatusCode.OK);
        }

        [HttpGet]
        [Route("CheckDatabaseIsUpToDate")]
        [Authorization]
        public HttpResponseMessage CheckDatabaseIsUpToDate(int databaseVersion)
        {
            DatabaseValidationHelper helper = new DatabaseValidationHelper(Core);
            return JsonResponse(helper.CheckDatabaseIsUpToDate(databaseVersion), HttpStatusCode.OK);
        }
    }
}
