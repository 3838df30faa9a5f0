/*
 * Serves PMS periods through ExtendedBaseApiController with PmsPeriodService and the PmsPeriod
 * model. Three extra routes call the object returned by GetController(): a read of periods per
 * year, a bulk save of a year's periods, and a delete pre-check. The get, get-by-id, post and put
 * key overrides all return one shared key, and only delete returns a different one.
 */
using ElriDex.Models;
using ElriDex.Models.Exceptions;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.PMS;
using BudgetModule.BLL.Services.PMS;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers.Pms
{
    [RoutePrefix("api/PmsPeriod")]
    [EnableCors("*", "*", "*")]
    [ExcludeFromCodeCoverage]
    public class PmsPeriodController : ExtendedBaseApiController<PmsPeriodService, PmsPeriod>
    {
        #region Base Method Overrides
        public override string GetAuthorizationKey
        {
            get { return "e51acb6d-a8fd-4c29-9961-7855988ed605"; }
        }
        public override string GetIdAuthorizationKey
        {
            get { return "e51acb6d-a8fd-4c29-9961-7855988ed605"; }
        }
        public override string PostAuthorizationKey
        {
            get { return "e51acb6d-a8fd-4c29-9961-7855988ed605"; }
        }
        public override string PutAuthorizationKey
        {
            get { return "e51acb6d-a8fd-4c29-9961-7855988ed605"; }
        }
        public override string DeleteAuthorizationKey
        {
            get { return "a1e2df6f-09d6-42e5-b2d3-ed870c97047f"; }
        }
        #endregion

        [HttpGet]
        [Authorization("9f3f9e1a-bd88-48ac-bc0e-0b0adec3959c")]
        [Route("GetPeriodsByYear")]
        [ModuleLicense("PMS")]
        public HttpResponseMessage GetPeriodsByYear(long yearId)
        {
            // The service's return value is serialized directly with 200, with no success wrapper
            // to unpack.
            var result = GetController().GetPeriodsByYear(yearId);
            return JsonResponse(result, HttpStatusCode.OK);
        }

        [HttpPut]
        [Authorization("e51acb6d-a8fd-4c29-9961-7855988ed605")]
        [Route("SavePeriods")]
        [ModuleLicense("PMS")]
        public HttpResponseMessage SavePeriods(long yearId, [FromBody]PmsPeriod[] periods)
        {
            // yearId arrives on the query string and the periods array in the body. The outcome of
            // the call is not inspected, so only a thrown exception prevents the empty 200.
            GetController().SavePeriods(yearId, periods);
            return EmptyJsonResponse(HttpStatusCode.OK);
        }

        [HttpGet]
        [Authorization("7ff0a61d-565e-4e11-9382-e8a367ab5046")]
        [Route("CanDelete")]
        [ModuleLicense("PMS")]
        public HttpResponseMessage CanDelete(long id)
        {
            // CanDelete returns an error collection rather than a result object. Any error becomes
            // a ValidationException, while an empty collection is answered with an empty 200.
            var result = GetController().CanDelete(id);
            if (result.HasErrors())
            {
                throw new ValidationException(result);
            }

            return EmptyJsonResponse(HttpStatusCode.OK);
        }
    }
}
