/*
 * Returns two lookup lists as JSON straight from SQL: accounting years with their description and
 * start date, and entities with their names.
 */
using TorviVan.Attributes;
using TorviVan.Controllers;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers
{
    [RoutePrefix("api/Evolution")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class EvolutionController : BaseApiController
    {
        [Authorization]
        [Route("GetAccountingYears")]
        public HttpResponseMessage GetAccountingYears()
        {
            // Neither action has an HttpGet attribute, so Web API's naming convention makes these
            // Get-prefixed actions answer GET requests; Authorization is applied here with no key.
            return JsonResponse(Core.Database.FillTable("select idYear, cYearDescription, dYearStartDate from _etblPeriodYear"));
        }

        [Authorization]
        [Route("GetEntities")]
        public HttpResponseMessage GetEntities()
        {
            return JsonResponse(Core.Database.FillTable("select idEntities, Name from Entities"));
        }
    }
}
