/*
 * Serves SDBIP records under api/Sdbip through the generic base controller, with two extra routes.
 * A POST takes an Sdbip in the body and returns its goals. A GET returns the MSCOA accounts
 * selected for an SDBIP id.
 */
using ElriDex.Models;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Services.Budgeting;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers.Budgeting
{
    [RoutePrefix("api/Sdbip")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class SdbipController : ExtendedBaseApiController<SdbipService, Sdbip>
    {
        /// <summary>
        /// The list read has its own key, while get-by-id shares the read key used across the other
        /// budgeting controllers.
        /// </summary>
        public override string GetAuthorizationKey => "aebb11bc-40ad-4ebf-9960-20932ae8d20c";
        public override string GetIdAuthorizationKey => "82b5aa47-b5da-426c-bd02-e6623dee5ea5";
        public override string PostAuthorizationKey => "cdf488ed-ade2-498e-b61d-c7d8eaf675f8";
        public override string PutAuthorizationKey => "cdf488ed-ade2-498e-b61d-c7d8eaf675f8";
        public override string DeleteAuthorizationKey => "8d5a21fa-5a5a-48b2-90e6-8b2299db53b5";

        [HttpPost]
        [Route("GetSdbipGoals")]
        [Authorization("82b5aa47-b5da-426c-bd02-e6623dee5ea5")]
        public HttpResponseMessage GetSdbipGoals([FromBody]Sdbip sdbip)
        {
            // The service output is serialized as it is, with no success check.
            return JsonResponse(GetController().GetSdbipGoals(sdbip));
        }

        [HttpGet]
        [Route("GetSelectedMscoaAccounts")]
        [Authorization("82b5aa47-b5da-426c-bd02-e6623dee5ea5")]
        public HttpResponseMessage GetSelectedMscoaAccounts(long sdbipId)
        {
            var result = GetController().GetSelectedMscoaAccounts(sdbipId);

            if (result.Valid)
                return JsonResponse(result.Data);

            // Unlike the other controllers, a failure here is answered with the result's Messages
            // and a 400 status instead of a rethrown exception.
            return JsonResponse(result.Messages, HttpStatusCode.BadRequest);
        }

    }
}
