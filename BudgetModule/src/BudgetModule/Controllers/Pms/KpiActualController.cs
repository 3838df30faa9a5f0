/*
 * Handles KPI actuals under api/KpiActual: approving a batch of actuals, overviews and details,
 * schedules, submitting an actual, and sdbip-level expenditure and budget figures. Unlike the
 * other controllers here, most actions build a fresh KpiActualService or ActualOverviewService
 * from the base controller's Core instead of calling GetController(). Several actions are async
 * because the approval and overview calls return tasks. Failures surface in three ways: a thrown
 * BudgetModuleException for a missing batch, a rethrown result exception, or, for SubmitActual, a
 * status 500 response carrying the error message.
 */
using TorviVan.Controllers;
using System.Web.Http.Cors;
using System.Web.Http;
using BudgetModule.BLL.Models.PMS;
using TorviVan.Attributes;
using System.Diagnostics.CodeAnalysis;
using BudgetModule.BLL.Exceptions;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Services.PMS;
using BudgetModule.BLL.Structs;
using System.Net;
using System;

namespace BudgetModule.Controllers.Pms
{
    [EnableCors("*", "*", "*")]
    [RoutePrefix("api/KpiActual")]
    [ExcludeFromCodeCoverage]
    public class KpiActualController : ExtendedBaseApiController<KpiActualService, KpiActual>
    {
        /// <summary>
        /// These are the same five keys as the Kpi and KpiClassification controllers use.
        /// </summary>
        public override string GetAuthorizationKey => "53391d7b-9381-4928-98b6-ee82106441ad";
        public override string GetIdAuthorizationKey => "9f3f9e1a-bd88-48ac-bc0e-0b0adec3959c";
        public override string PostAuthorizationKey => "c886d9ed-8235-46d0-9372-3b29caa06c74";
        public override string PutAuthorizationKey => "c886d9ed-8235-46d0-9372-3b29caa06c74";
        public override string DeleteAuthorizationKey => "adfa1b17-e1b5-44af-9935-03cc965089b1";


        [HttpPost]
        [Route("ApproveActuals")]
        [Authorization("1209931d-6c09-4b47-8902-8f885e228291")]
        public async System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage> ApproveActuals(long batchId)
        {
            // The batch must exist before approval. If LoadById returns null, the request stops
            // with an exception naming the id and the service is never called. Otherwise the
            // response is an empty 200 once the awaited approval completes.
            var batch = new Batch().LoadById(batchId);
            if (batch == null)
                throw new BudgetModuleException($"No Actuals Batch found with id {batchId}");

            await new KpiActualService(base.Core).ApproveActuals(batch);

            return EmptyJsonResponse(HttpStatusCode.OK);
        }


        [HttpGet]
        [Authorization("9f3f9e1a-bd88-48ac-bc0e-0b0adec3959c")]
        [Route("GetBySdbip")]
        [ModuleLicense("PMS")]
        public System.Net.Http.HttpResponseMessage GetBySdbip(long id)
        {
            // Success returns the result's Data; failure rethrows the exception the result
            // carries.
            var data = new KpiActualService(Core).GetBySdbip(id);
            if (data)
                return JsonResponse(data.Data, HttpStatusCode.OK);

            throw data.Exception;
        }

        [HttpPost]
        [Authorization("c886d9ed-8235-46d0-9372-3b29caa06c74")]
        [ModuleLicense("PMS")]
        public override System.Net.Http.HttpResponseMessage Post(KpiActual data)
        {
            // The creator is stamped from the signed-in user before the inherited Post runs,
            // overwriting any CreatedUserId the client sent.
            data.CreatedUserId = AuthenticatedUser.ID;
            return base.Post(data);
        }

        [HttpGet]
        [Authorization("9f3f9e1a-bd88-48ac-bc0e-0b0adec3959c")]
        [Route("GetOverview")]
        [ModuleLicense("PMS")]
        public async System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage> GetOverview(long yearId, long periodId, long departmentId = 0)
        {
            // departmentId defaults to 0 when omitted. The last argument is a boolean saying
            // whether the user holds the permission identified by the parsed GUID.
            var data = await new ActualOverviewService(Core).GetOverview(AuthenticatedUser.ID, yearId, periodId, departmentId, AuthenticatedUser.HasPermission(Guid.Parse("210f72fb-2d75-4d24-8bf5-deebee69a9bf")));
            return JsonResponse(data, HttpStatusCode.OK);
        }

        /// <summary>
        /// The {batchId:long} constraint makes this overload match only a numeric path segment,
        /// such as GetOverview/42. A plain GetOverview request with query parameters still reaches
        /// the action above.
        /// </summary>
        [HttpGet]
        [Authorization("ab450c1f-1f77-45bc-a03c-2bd0f6ba6ba3")]
        [Route("GetOverview/{batchId:long}")]
        [ModuleLicense("PMS")]
        public async System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage> GetOverview(long batchId)
        {
            var data = await new ActualOverviewService(Core).GetOverview(batchId);
            return JsonResponse(data, HttpStatusCode.OK);
        }



        [HttpGet]
        [Authorization("c886d9ed-8235-46d0-9372-3b29caa06c74")]
        [Route("GetSchedules")]
        [ModuleLicense("PMS")]
        public System.Net.Http.HttpResponseMessage GetSchedules()
        {
            // Schedules come from static KpiScheduleService calls that take no user or Core
            // context.
            return JsonResponse(KpiScheduleService.GetSchedules(), HttpStatusCode.OK);
        }

        [HttpGet]
        [Authorization("c886d9ed-8235-46d0-9372-3b29caa06c74")]
        [Route("GetSchedulesBySdbip")]
        [ModuleLicense("PMS")]
        public System.Net.Http.HttpResponseMessage GetSchedulesBySdbip(long id)
        {
            return JsonResponse(KpiScheduleService.GetSchedulesBySdbip(id), HttpStatusCode.OK);
        }

        [HttpGet]
        [Authorization("9f3f9e1a-bd88-48ac-bc0e-0b0adec3959c")]
        [Route("GetSingleOverview")]
        [ModuleLicense("PMS")]
        public async System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage> GetSingleOverview(long kpiActualId)
        {
            var data = await new ActualOverviewService(Core).GetSingleOverview(kpiActualId);
            return JsonResponse(data, HttpStatusCode.OK);
        }

        [HttpGet]
        [Authorization("9f3f9e1a-bd88-48ac-bc0e-0b0adec3959c")]
        [Route("GetDetails")]
        [ModuleLicense("PMS")]
        public System.Net.Http.HttpResponseMessage GetDetails(long kpiId)
        {
            // GetSingleOverview is awaited but GetDetails is synchronous, although both use
            // ActualOverviewService.
            var data = new ActualOverviewService(Core).GetDetails(kpiId);
            return JsonResponse(data, HttpStatusCode.OK);
        }

        [HttpPost]
        [Authorization("c886d9ed-8235-46d0-9372-3b29caa06c74")]
        [Route("SubmitActual")]
        [ModuleLicense("PMS")]
        public System.Net.Http.HttpResponseMessage SubmitActual([FromBody] KpiActual kpiActual)
        {
            // Any exception from SubmitActual is caught and turned into a 500 response whose body
            // is the exception message; otherwise an empty 200 is sent.
            try
            {
                ActualService.SubmitActual(kpiActual, AuthenticatedUser.ID);
            }
            catch (Exception e)
            {
                return JsonResponse(e.Message, HttpStatusCode.InternalServerError);
            }
            return EmptyJsonResponse(HttpStatusCode.OK);
        }

        [HttpGet]
        [Authorization("c886d9ed-8235-46d0-9372-3b29caa06c74")]
        [Route("GetKpiActualExpenditures")]
        [ModuleLicense("PMS")]
        public System.Net.Http.HttpResponseMessage GetKpiActualExpenditures(long sdbipId)
        {
            // Expenditures here, and budgets below, follow the same success-or-rethrow pattern
            // keyed by sdbip id.
            var result = new KpiActualService(Core).GetActualExpenditures(sdbipId);

            if (result)
            {
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }
            else
            {
                throw result.Exception;
            }
        }


        [HttpGet]
        [Authorization("c886d9ed-8235-46d0-9372-3b29caa06c74")]
        [Route("GetKpiActualBudgets")]
        [ModuleLicense("PMS")]
        public System.Net.Http.HttpResponseMessage GetKpiActualBudgets(long sdbipId)
        {
            var result = new KpiActualService(Core).GetActualBudgets(sdbipId);

            if (result)
            {
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }
            else
            {
                throw result.Exception;
            }
        }

    }
}
