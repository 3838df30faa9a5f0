/*
 * Exposes budget headers over Web API under api/BudgetHeader. The generic base controller is typed
 * by the header service and model, and it receives the five authorization-key overrides. Two extra
 * GET routes look up the header for an SDBIP id and fetch a header's budget allocation. Each route
 * asks the object from GetController() for an ActionResult. If the result converts to true, its
 * Data is serialized as JSON; otherwise the Exception it carries is rethrown.
 */
using ElriDex.Models;
using Lordenix.DataAwareObject;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Services.Budgeting;
using BudgetModule.BLL.Structs;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers.Budgeting
{

    [RoutePrefix("api/BudgetHeader")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class BudgetHeaderController : ExtendedBaseApiController<BudgetHeaderService, BudgetHeader>
    {
        /// <summary>
        /// Both read keys share one value, Post and Put share a second, and Delete uses a third.
        /// The custom routes below reuse the read key in their Authorization attributes.
        /// </summary>
        public override string GetAuthorizationKey => "82b5aa47-b5da-426c-bd02-e6623dee5ea5";
        public override string GetIdAuthorizationKey => "82b5aa47-b5da-426c-bd02-e6623dee5ea5";
        public override string PostAuthorizationKey => "5f0d722c-3e4f-4166-995f-c3acb36fa2bd";
        public override string PutAuthorizationKey => "5f0d722c-3e4f-4166-995f-c3acb36fa2bd";
        public override string DeleteAuthorizationKey => "8d5a21fa-5a5a-48b2-90e6-8b2299db53b5";

        [HttpGet]
        [Route("GetBudgetHeaderBySdbip/{id:long}")]
        [Authorization("82b5aa47-b5da-426c-bd02-e6623dee5ea5")]
        public HttpResponseMessage GetBudgetHeaderBySdbip(long id)
        {
            ActionResult<BudgetHeader> result = GetController().GetBudgetHeaderBySdbipId(id);

            if (result)
            {
                return JsonResponse(result.Data);
            }

            // A failed lookup builds no error response here. The exception is left to the Web API
            // pipeline to turn into a response.
            throw result.Exception;
        }

        [HttpGet]
        [Route("GetBudgetAllocation/{budgetHeaderId:long}")]
        [Authorization("82b5aa47-b5da-426c-bd02-e6623dee5ea5")]
        public HttpResponseMessage GetBudgetAllocation(long budgetHeaderId)
        {
            var result = GetController().GetBudgetAllocation(budgetHeaderId);

            if (result)
                return JsonResponse(result.Data);

            throw result.Exception;
        }

    }
}
