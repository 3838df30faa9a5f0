/*
 * Serves budget years under api/BudgetYear, with the base controller handling the standard
 * operations. Five custom GET routes look up years by header id and fetch one year by header, year
 * and budget type. They also produce a new budget year for a year id and list approved budgets or
 * budgets with their approval status. Every custom route unwraps an ActionResult the same way:
 * Data is returned as JSON on success, and Exception is rethrown otherwise.
 */
using ElriDex.Models;
using Lordenix.DataAwareObject;
using TorviVan.Attributes;
using TorviVan.Controllers;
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

    [RoutePrefix("api/BudgetYear")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class BudgetYearController : ExtendedBaseApiController<BudgetYearService, BudgetYear>
    {
        public override string GetAuthorizationKey => "82b5aa47-b5da-426c-bd02-e6623dee5ea5";
        public override string GetIdAuthorizationKey => "82b5aa47-b5da-426c-bd02-e6623dee5ea5";
        public override string PostAuthorizationKey => "5f0d722c-3e4f-4166-995f-c3acb36fa2bd";
        public override string PutAuthorizationKey => "5f0d722c-3e4f-4166-995f-c3acb36fa2bd";
        public override string DeleteAuthorizationKey => "5f0d722c-3e4f-4166-995f-c3acb36fa2bd";

        [HttpGet]
        [Route("GetBudgetYearsByHeaderId/{id:long}")]
        [Authorization("82b5aa47-b5da-426c-bd02-e6623dee5ea5")]
        public HttpResponseMessage GetBudgetYearsByHeaderId(long id)
        {
            var result = GetController().GetBudgetYearsByHeaderId(id);

            if (result)
                return JsonResponse(result.Data);

            throw result.Exception;
        }

        /// <summary>
        /// The route template has no placeholders, so all three arguments bind from the query
        /// string. In Web API, non-optional simple parameters take part in action selection, so
        /// omitting one gives no matching action rather than a default of zero.
        /// </summary>
        [HttpGet]
        [Route("GetBudgetYear")]
        [Authorization("82b5aa47-b5da-426c-bd02-e6623dee5ea5")]
        public HttpResponseMessage GetBudgetYear(long budgetHeaderId, int yearId, long budgetTypeId)
        {
            ActionResult<BudgetYear> result = GetController().GetBudgetYear(budgetHeaderId, yearId, budgetTypeId);

            if (result)
                return JsonResponse(result.Data);

            throw result.Exception;
        }

        /// <summary>
        /// Despite the route name, the call is GetNewBudgetYear and the payload is a BudgetYear.
        /// This route and GetApprovedBudgets are guarded by a key that the standard read operations
        /// do not use.
        /// </summary>
        [HttpGet]
        [Route("GetNewBudgetType/{yearId:long}")]
        [Authorization("95cdd351-ce7f-45bf-94d9-a6c5a9100edd")]
        public HttpResponseMessage GetNewBudgetType(long yearId)
        {
            ActionResult<BudgetYear> result = GetController().GetNewBudgetYear(yearId);

            if (result)
                return JsonResponse(result.Data);

            throw result.Exception;
        }

        [HttpGet]
        [Route("GetApprovedBudgets")]
        [Authorization("95cdd351-ce7f-45bf-94d9-a6c5a9100edd")]
        public HttpResponseMessage GetApprovedBudgets(long sdbipGoalsId)
        {
            ActionResult<System.Collections.Generic.IEnumerable<ApprovedBudgets>> result = GetController().GetApprovedBudgets(sdbipGoalsId);

            if (result)
                return JsonResponse(result.Data);

            throw result.Exception;
        }

        /// <summary>
        /// The payload is a DataTable, so the JSON shape follows the columns of the service's query
        /// rather than a fixed model type.
        /// </summary>
        [HttpGet]
        [Route("GetBudgetsWithApprovalStatus")]
        [Authorization("af6d6cfa-3848-4753-b566-89aeedf0b95c")]
        public HttpResponseMessage GetBudgetsWithApprovalStatus(long sdbipId)
        {
            ActionResult<System.Data.DataTable> result = GetController().GetBudgetsWithApprovalStatus(sdbipId);

            if (result)
                return JsonResponse(result.Data);

            throw result.Exception;
        }

    }
}
