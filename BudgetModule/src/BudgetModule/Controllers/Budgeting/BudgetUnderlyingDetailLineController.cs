/*
 * Serves the underlying detail lines of a budget line under api/BudgetUnderlyingDetailLine. It
 * combines the generic base controller with a lookup by parent line id and two service-group
 * queries. The lookup unwraps an ActionResult like the sibling controllers. The service-group
 * routes build a new ServiceGroupHelper over the controller's Core on each request and serialize
 * whatever it returns, without a success check.
 */
using ElriDex.Models;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Services.Budgeting;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers.Budgeting
{

    [RoutePrefix("api/BudgetUnderlyingDetailLine")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class BudgetUnderlyingDetailLineController : ExtendedBaseApiController<BudgetUnderlyingDetailLineService, BudgetLineUnderlyingDetailLine>
    {
        public override string GetAuthorizationKey => "82b5aa47-b5da-426c-bd02-e6623dee5ea5";
        public override string GetIdAuthorizationKey => "82b5aa47-b5da-426c-bd02-e6623dee5ea5";
        /// <summary>
        /// Post and Put use a different key from the header and line controllers, while Delete
        /// shares the header controller's key.
        /// </summary>
        public override string PostAuthorizationKey => "cdf488ed-ade2-498e-b61d-c7d8eaf675f8";
        public override string PutAuthorizationKey => "cdf488ed-ade2-498e-b61d-c7d8eaf675f8";
        public override string DeleteAuthorizationKey => "8d5a21fa-5a5a-48b2-90e6-8b2299db53b5";

        [HttpGet]
        [Route("GetBudgetUnderlyingLinesByLineId/{id:long}")]
        [Authorization("82b5aa47-b5da-426c-bd02-e6623dee5ea5")]
        public HttpResponseMessage GetBudgetUnderlyingLinesByLineId(long id)
        {
            ActionResult<IEnumerable<BudgetLineUnderlyingDetailLine>> result = GetController().GetBudgetUnderlyingLinesByLineId(id);

            if (result)
            {
                return JsonResponse(result.Data);
            }

            throw result.Exception;
        }

        /// <summary>
        /// These two routes use the standard Authorize attribute instead of a keyed Authorization
        /// attribute, so any authenticated caller passes regardless of operation key.
        /// </summary>
        [HttpGet]
        [Authorize]
        [Route("GetEvolutionServiceGroups")]
        public HttpResponseMessage GetEvolutionServiceGroups()
        {
            return JsonResponse(new ServiceGroupHelper(Core).GetEvolutionServiceGroups());
        }

        [HttpGet]
        [Authorize]
        [Route("GetServiceTariffs/{serviceGroupId:long}/{budgetYearId:long}")]
        public HttpResponseMessage GetServiceTariffs(long serviceGroupId, long budgetYearId)
        {
            // Both ids come from the route template, and the long constraints stop non-numeric
            // segments from matching this route.
            return JsonResponse(new ServiceGroupHelper(Core).GetServiceTariffs(serviceGroupId, budgetYearId));
        }
    }
}
