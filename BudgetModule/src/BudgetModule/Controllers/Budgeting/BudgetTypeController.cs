/*
 * Serves budget types through ExtendedBaseApiController bound to BudgetTypeService and BudgetType,
 * with one key for reads and another shared by post, put and delete. It adds a per-year status
 * taken from BudgetingService, plus three lookups through GetController(): types for a year, the
 * active type name for a goals id, and the active type names for a budget header. The three
 * lookups carry AccountController's read key rather than this controller's own read key, which
 * only the status endpoint uses.
 */
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Services.Budgeting;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers.Budgeting
{
    [RoutePrefix("api/BudgetType")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class BudgetTypeController : ExtendedBaseApiController<BudgetTypeService, BudgetType>
    {
        public override string GetAuthorizationKey
        {
            get { return "88d49f29-80ee-4c31-88a7-2dee9f70beee"; }
        }

        public override string GetIdAuthorizationKey
        {
            get { return "88d49f29-80ee-4c31-88a7-2dee9f70beee"; }
        }

        public override string PostAuthorizationKey
        {
            get { return "833d7db6-bccb-4da6-8b81-4866110fad74"; }
        }

        public override string PutAuthorizationKey
        {
            get { return "833d7db6-bccb-4da6-8b81-4866110fad74"; }
        }

        public override string DeleteAuthorizationKey
        {
            get { return "833d7db6-bccb-4da6-8b81-4866110fad74"; }
        }

        [HttpGet]
        [Authorization("88d49f29-80ee-4c31-88a7-2dee9f70beee")]
        [Route("GetBudgetTypeStatus/{yearId:long}")]
        public HttpResponseMessage GetBudgetTypeStatus(long yearId)
        {
            // The status comes from BudgetingService, not from the controller's own service, and
            // is returned with 200 as given.
            var result = new BudgetingService(Core).GetBudgetTypeStatus(yearId);
            return JsonResponse(result, HttpStatusCode.OK);
        }

        [HttpGet]
        [Authorization("82b5aa47-b5da-426c-bd02-e6623dee5ea5")]
        [Route("GetByYearId/{yearId:long}")]
        public HttpResponseMessage GetByYearId(long yearId)
        {
            // The route constraint keeps non-numeric ids out. JsonResponse receives both OK and
            // BadRequest and chooses between them from the result.
            return JsonResponse(GetController().GetByYearId(yearId), HttpStatusCode.OK, HttpStatusCode.BadRequest);
        }

        [HttpGet]
        [Authorization("82b5aa47-b5da-426c-bd02-e6623dee5ea5")]
        [Route("GetActiveBudget/{sdbipGoalsId:long}")]
        public HttpResponseMessage GetActiveBudget(long sdbipGoalsId)
        {
            // The route's sdbipGoalsId is passed to GetActiveBudgetTypeNameByYearGoalsId
            // unchanged, and the status again depends on the result.
            return JsonResponse(GetController().GetActiveBudgetTypeNameByYearGoalsId(sdbipGoalsId), HttpStatusCode.OK, HttpStatusCode.BadRequest);
        }

        [HttpGet]
        [Authorization("82b5aa47-b5da-426c-bd02-e6623dee5ea5")]
        [Route("GetActiveBudgets/{budgetHeaderId:long}")]
        public HttpResponseMessage GetActiveBudgets(long budgetHeaderId)
        {
            // Same pattern as the goals lookup, keyed by budget header id and returning the plural
            // names lookup.
            return JsonResponse(GetController().GetActiveBudgetTypeNamesByBudgetHeaderId(budgetHeaderId), HttpStatusCode.OK, HttpStatusCode.BadRequest);
        }
    }
}
