/*
 * Serves KPI ratings through ExtendedBaseApiController with KpiRatingService and the KpiRating
 * model, overriding the authorization keys with the same values the KPI header controller uses.
 * Each of the three extra routes builds a new KpiRatingService with Core. One reads ratings by
 * SDBIP id, one records a single rating for the signed-in user, and one asynchronously confirms a
 * batch of ratings.
 */
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Models.PMS;
using BudgetModule.BLL.Services.PMS;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers.Pms
{
    [RoutePrefix("api/KpiRating")]
    [EnableCors("*","*","*")]
    [ExcludeFromCodeCoverage]
    public class KpiRatingController : ExtendedBaseApiController<KpiRatingService, KpiRating>
    {
        #region Base Method Overrides
        public override string GetAuthorizationKey
        {
            get { return "53391d7b-9381-4928-98b6-ee82106441ad"; }
        }
        public override string GetIdAuthorizationKey
        {
            get { return "9f3f9e1a-bd88-48ac-bc0e-0b0adec3959c"; }
        }
        public override string PostAuthorizationKey
        {
            get { return "c886d9ed-8235-46d0-9372-3b29caa06c74"; }
        }
        public override string PutAuthorizationKey
        {
            get { return "c886d9ed-8235-46d0-9372-3b29caa06c74"; }
        }
        public override string DeleteAuthorizationKey
        {
            get { return "adfa1b17-e1b5-44af-9935-03cc965089b1"; }
        }
        #endregion

        [HttpGet]
        [Authorization("9f3f9e1a-bd88-48ac-bc0e-0b0adec3959c")]
        [Route("GetBySdbip")]
        [ModuleLicense("PMS")]
        public HttpResponseMessage GetBySdbip(long id)
        {
            // A result that tests true returns its Data; otherwise the service's exception is
            // rethrown.
            var result = new KpiRatingService(Core).GetBySdbip(id);
            if (result)
            {
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }
            else
            {
                throw result.Exception;
            }
        }
        [HttpPut]
        [Authorization("cf67ea08-9dd6-40a2-84fa-e772746cdc93")]
        [Route("EnterRating")]
        [ModuleLicense("PMS")]
        public HttpResponseMessage EnterRating(long kpiActualId,float rating, string comment)
        {
            
            // The rater is always taken from AuthenticatedUser.ID. The request supplies only the
            // actual id, the rating and the comment. The service's return value is not inspected,
            // so only a thrown exception prevents the empty 200.
            new KpiRatingService(Core).EnterRating(AuthenticatedUser.ID,kpiActualId, rating,comment);

            return EmptyJsonResponse(HttpStatusCode.OK);
        }
        [HttpPost]
        [Authorization("cf67ea08-9dd6-40a2-84fa-e772746cdc93")]
        [Route("ConfirmRatings")]
        [ModuleLicense("PMS")]
        public async Task<HttpResponseMessage> ConfirmRatings(long batchId)
        {

            // Awaits the service and sends its bool back as the body with 200, whether it is true
            // or false. Callers therefore have to read the body to learn whether the batch was
            // confirmed.
            bool saved = await new KpiRatingService(Core).ConfirmRatings(batchId);

            return JsonResponse(saved, HttpStatusCode.OK);
        }

    }
}
