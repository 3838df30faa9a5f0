/*
 * Exposes batch endpoints under api/Batch. These are the base controller's inherited CRUD actions,
 * checked with the keys below, plus approve and reject actions. Those two pass a batch id and the
 * signed-in user's ID to the service from GetController() and return its result as JSON with
 * status 200, whatever that result holds.
 */
using TorviVan.Controllers;
using System.Web.Http.Cors;
using System.Web.Http;
using BudgetModule.BLL.Models.PMS;
using TorviVan.Attributes;
using BudgetModule.BLL.Services.PMS;
using System.Diagnostics.CodeAnalysis;
using System.Net;

namespace BudgetModule.Controllers.Pms
{
    [EnableCors("*", "*", "*")]
    [RoutePrefix("api/Batch")]
    [ExcludeFromCodeCoverage]
    public class BatchController : ExtendedBaseApiController<BatchService, Batch>
    {
        /// <summary>
        /// These are the keys handed to the base controller for its inherited actions. Post and Put
        /// return the same key, so one permission governs both.
        /// </summary>
        public override string GetAuthorizationKey => "ce89d393-4bb3-4f7c-99fe-6d6f70a93e53";
        public override string GetIdAuthorizationKey => "0b563934-4698-411a-a326-5c0814234f7f";
        public override string PostAuthorizationKey => "db5ed619-6d37-486e-ae2a-caf1d6e5be8f";
        public override string PutAuthorizationKey => "db5ed619-6d37-486e-ae2a-caf1d6e5be8f";
        public override string DeleteAuthorizationKey => "e4a55fa1-438c-4ad4-acd3-855d38ff3d0c";

        [HttpPost]
        [Authorization("89bb5ce9-1c75-49a9-bafa-2cf1752f835a")]
        [Route("ApproveBatch")]
        [ModuleLicense("PMS")]
        public System.Net.Http.HttpResponseMessage ApproveBatch(long batchId)
        {

            // batchId is bound from the query string, as Web API does for simple types without
            // FromBody. Approve and reject share one Authorization key.
            var result = GetController().ApproveBatch(batchId, AuthenticatedUser.ID);
            return JsonResponse(result, HttpStatusCode.OK);
        }

        [HttpPost]
        [Authorization("89bb5ce9-1c75-49a9-bafa-2cf1752f835a")]
        [Route("RejectBatch")]
        [ModuleLicense("PMS")]
        public System.Net.Http.HttpResponseMessage RejectBatch(long batchId, [FromBody] string reason)
        {

            // reason is read from the request body as a single JSON string, so the client sends a
            // quoted string rather than an object.
            var result = GetController().RejectBatch(batchId, AuthenticatedUser.ID, reason);
            return JsonResponse(result, HttpStatusCode.OK);
        }

    }
}
