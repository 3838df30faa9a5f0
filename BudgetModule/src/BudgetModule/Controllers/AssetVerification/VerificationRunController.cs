/*
 * Serves verification runs: listing, single load, create, update and delete. Before saving, Save
 * makes CompletedDate match the run's status, then passes the run to VerificationRunService with
 * the caller's ID and display name. A failed save becomes a ValidationException of the service
 * messages, while a failed delete rethrows the service's exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Net.Http;
using System.Web.UI;
using BudgetModule.BLL.Models.AssetVerification;
using BudgetModule.BLL.Services.AssetVerification;
using ElriDex.Models.Exceptions;
using Lordenix.Helpers.Extentions;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Enums;


namespace BudgetModule.Controllers.AssetVerification
{
    [RoutePrefix("api/VerificationRun")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class VerificationRunController : BaseApiController
    {
        [HttpGet]
        [Authorization("c3767b16-6e62-4c70-a4a6-2d5c97606b49")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Get()
        {
            var runs = new VerificationRun().GetList<VerificationRun>();
            return this.JsonResponse(runs, System.Net.HttpStatusCode.OK);
        }

        [HttpGet]
        [Authorization("a3f73741-6e68-45ed-b574-625800240ee5")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Get(long id)
        {
            var run = new VerificationRun().LoadById(id);
            return this.JsonResponse(run, System.Net.HttpStatusCode.OK);
        }

        [HttpPost]
        [Authorization("dafded11-fcdb-4f3e-bd89-4972db86ad88")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Post(VerificationRun run)
        {
            return Save(run);
        }

        [HttpPut]
        [Authorization("dafded11-fcdb-4f3e-bd89-4972db86ad88")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Put(long id, [FromBody] VerificationRun run)
        {
            return Save(run);
        }

        private HttpResponseMessage Save(VerificationRun run)
        {                     
            // Both completed statuses keep an existing CompletedDate and fill a missing one with
            // local server time; any other status clears it. For example, a FullyCompleted run
            // with no date gets DateTime.Now, and moving that run back to another status sets the
            // date to null again.
            switch (run.Status)  {
                case Enums.VerificationRunStatus.ManuallyCompleted:
                case Enums.VerificationRunStatus.FullyCompleted:
                    if (!run.CompletedDate.HasValue)
                    {
                        run.CompletedDate = DateTime.Now;
                    }
                    break;
                default:
                    run.CompletedDate = null;
                    break;
            }

            var result = new VerificationRunService().Save(run, AuthenticatedUser.ID, AuthenticatedUser.DisplayName);

            if (result)
            {
                return this.JsonResponse(result.Data, System.Net.HttpStatusCode.OK);
            }

            throw new ValidationException(result.Messages);
        }

        [HttpDelete]
        [Authorization("6d4d2ce2-d90f-414f-8d3c-22090eb429ec")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Delete(long id)
        {
            // Deletion is handed to the service by id; on failure its stored exception is thrown
            // instead of a ValidationException.
            var result = new VerificationRunService().Delete(id);

            if (result)
            {
                return this.JsonResponse(result.Data, System.Net.HttpStatusCode.OK);
            }

            throw result.Exception;
        }
    }
}
