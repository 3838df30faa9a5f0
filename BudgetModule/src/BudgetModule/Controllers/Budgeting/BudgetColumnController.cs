/*
 * Looks up budget columns for a budget year, taking the year either from a posted BudgetYear or
 * from a year id in the route. Both paths go through a fresh BudgetColumnService built on Core.
 */
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.Budgeting;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using BudgetModule.BLL.Services.Budgeting;

namespace BudgetModule.Controllers.Budgeting
{
    [RoutePrefix("api/BudgetColumn")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class BudgetColumnController : BaseApiController
    {
        private BudgetColumnService GetService()
        {
            return new BudgetColumnService(Core);
        }

        [Route("GetByBudgetYear")]
        [Authorization("82b5aa47-b5da-426c-bd02-e6623dee5ea5")]
        [HttpPost]
        public HttpResponseMessage GetByBudgetYear(BudgetYear year)
        {
            // Only StartPeriod of the posted year reaches the service, so the other BudgetYear
            // fields do not affect the result.
            return JsonResponse(GetService().GetByBudgetYear(year.StartPeriod), HttpStatusCode.OK);
        }

        /// <summary>
        /// The :long constraint matches the route only when the segment parses as a long, so other
        /// values never reach this action.
        /// </summary>
        [Route("GetByYearId/{yearId:long}")]
        [Authorization("94418c13-baa3-4ca5-a28a-4c2f660d6ae1")]
        [HttpGet]
        public HttpResponseMessage GetByYearId(long yearId)
        {
            return JsonResponse(GetService().GetByYearId(yearId), HttpStatusCode.OK);
        }
    }
}
