/*
 * Handles competency ratings under api/CompetencyRating: period overviews, saving a single rating,
 * confirming a batch and listing batch managers. Most actions get a result object from the service
 * behind GetController() and test it for success. On success they send its Data as JSON with
 * status 200; otherwise they throw a ValidationException built from its Messages. ConfirmBatch is
 * the exception: it returns the whole result object with status 200 whatever its outcome.
 */
using TorviVan.Controllers;
using System.Web.Http.Cors;
using System.Web.Http;
using BudgetModule.BLL.Models.PMS;
using BudgetModule.BLL.Services.PMS;
using System.Diagnostics.CodeAnalysis;
using TorviVan.Attributes;
using System.Net;
using ElriDex.Models.Exceptions;

namespace BudgetModule.Controllers.Pms
{
    [EnableCors("*", "*", "*")]
    [RoutePrefix("api/CompetencyRating")]
    [ExcludeFromCodeCoverage]
    public class CompetencyRatingController : ExtendedBaseApiController<CompetencyRatingService, CompetencyRating>
    {
        public override string GetAuthorizationKey => "c63caadd-b4f2-468d-878d-4a4acd5ff149";
        public override string GetIdAuthorizationKey => "0eee082a-f76c-48e8-94e5-e904647d12e4";
        public override string PostAuthorizationKey => "f14b8334-b5c8-4b3e-8245-c57ee2a3781a";
        public override string PutAuthorizationKey => "f14b8334-b5c8-4b3e-8245-c57ee2a3781a";
        public override string DeleteAuthorizationKey => "b421dd48-cad1-4da0-9e3a-cb28b5e1f069";


        [HttpGet]
        [Authorization("0eee082a-f76c-48e8-94e5-e904647d12e4")]
        [Route("GetOverview")]
        [ModuleLicense("PMS")]
        public System.Net.Http.HttpResponseMessage GetOverview(long yearId, long periodId)
        {



            // The user is taken from the authenticated session rather than from the request, and
            // only the period id reaches the service.
            var data = GetController().GetOverview(periodId, this.AuthenticatedUser.ID);


            // The result converts to a boolean through its own operator. False means the service
            // reported messages, and those become the thrown exception.
            if (data)
            {
                return this.JsonResponse(data.Data, HttpStatusCode.OK);
            }
            else
                throw new ValidationException(data.Messages);

        }


        [HttpGet]
        [Authorization("0eee082a-f76c-48e8-94e5-e904647d12e4")]
        [Route("GetOwnOverview")]
        [ModuleLicense("PMS")]
        public System.Net.Http.HttpResponseMessage GetOwnOverview(long yearId, long periodId)
        {



            // Makes the same period-and-user call as GetOverview, but against the service's
            // GetOwnOverview.
            var data = GetController().GetOwnOverview(periodId, this.AuthenticatedUser.ID);


            if (data)
            {
                return this.JsonResponse(data.Data, HttpStatusCode.OK);
            }
            else
                throw new ValidationException(data.Messages);

        }

        [HttpGet]
        [Authorization("c9f48768-9f09-4ca8-82cd-4a0084d612aa")]
        [Route("GetOverview")]
        [ModuleLicense("PMS")]
        public System.Net.Http.HttpResponseMessage GetSubmittedOverview(long yearId, long periodId, long responsiblePersonId, bool ownRating)
        {



            // This passes the authenticated user's EvolutionUserId rather than ID. It also passes
            // the responsiblePersonId and ownRating values taken from the query string.
            var data = GetController().GetSubmittedOverview(periodId, responsiblePersonId, AuthenticatedUser.EvolutionUserId, ownRating);


            if (data)
            {
                return this.JsonResponse(data.Data, HttpStatusCode.OK);
            }
            else
                throw new ValidationException(data.Messages);

        }

        [HttpPost]
        [Authorization("7b0d5f82-26c3-4357-8053-12a39380255b")]
        [Route("SaveRating")]
        [ModuleLicense("PMS")]
        public System.Net.Http.HttpResponseMessage SaveRating([FromBody] CompetencyRating rating)
        {
            // On success only an empty 200 body is returned; the saved rating is not sent back.
            var result = GetController().SaveRating(rating, this.AuthenticatedUser.ID);
            if (result)
            {
                return this.EmptyJsonResponse(HttpStatusCode.OK);
            }
            else
                throw new ValidationException(result.Messages);
        }

        [HttpPost]
        [Authorization("db5ed619-6d37-486e-ae2a-caf1d6e5be8f")]
        [Route("ConfirmBatch")]
        [ModuleLicense("PMS")]
        public System.Net.Http.HttpResponseMessage ConfirmBatch(long yearId, long periodId, bool ownRating = false)
        {
            // ownRating defaults to false when the query string omits it. The result goes back
            // with status 200 even if it reports failure, so clients have to inspect its contents.
            var result = this.GetController().ConfirmBatch(periodId, this.AuthenticatedUser.ID, ownRating);
            return this.JsonResponse(result, HttpStatusCode.OK);
        }


        [HttpGet]
        [Authorization("c9f48768-9f09-4ca8-82cd-4a0084d612aa")]
        [Route("GetBatchesManagers")]
        [ModuleLicense("PMS")]
        public System.Net.Http.HttpResponseMessage GetBatchesManagers(long periodId)
        {
            // Lists managers for the given period only; no user context is passed to the service.
            var data = this.GetController().GetBatchesManagers(periodId);
            if (data)
            {
                return this.JsonResponse(data.Data, HttpStatusCode.OK);
            }
            else
                throw new ValidationException(data.Messages);
        }



    }
}
