/*
 * Manages verification jobs on top of a generic base controller typed with VerificationJobService
 * and VerificationJob. The base class's authorization keys are supplied by overriding its key
 * properties, and the AV license attribute sits on the class, so it covers every action. Custom
 * routes add batch create, bulk assignment to a user, and queries by assignee or verification run.
 * The batch and assignment actions both loop over their inputs and call the base class's service
 * for each item. They handle failures differently: the batch save stops at the first failure,
 * while assignment carries on and reports afterwards.
 */
using System;
using System.Collections.Generic;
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
using ElriDex.Models;
using System.Net;


namespace BudgetModule.Controllers.AssetVerification
{
    [RoutePrefix("api/VerificationJob")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ModuleLicense("AV")]
    [ExcludeFromCodeCoverage]
    public class VerificationJobController : ExtendedBaseApiController<VerificationJobService, VerificationJob>
    {
        /// <summary>
        /// The Post and Put properties return the same key, which the custom write routes below
        /// also use.
        /// </summary>
        public override string GetAuthorizationKey => "7df1f833-2f26-4515-8b7d-4096545a464e";
        public override string GetIdAuthorizationKey => "f24a65b7-3b7c-40bb-affe-04429438fcbe";
        public override string PostAuthorizationKey => "f1db4645-12fe-494a-b87a-1ae5a9bc7e27";
        public override string PutAuthorizationKey => "f1db4645-12fe-494a-b87a-1ae5a9bc7e27";
        public override string DeleteAuthorizationKey => "f3cbf0f9-2dbc-4c13-9da7-d785949a18f2";

        [HttpPost]
        [Route("VerificationJobGroup")]
        [Authorization("f1db4645-12fe-494a-b87a-1ae5a9bc7e27")]
        public HttpResponseMessage PostVerificationJobGroup([FromBody] IEnumerable<VerificationJob> jobs)
        {
            ActionResult<VerificationJob> result = default;
            foreach (var job in jobs)
            {
                // Each job is saved with the caller's ID. A failure returns 403 with the service
                // messages at once and leaves jobs already saved in place. On full success, only
                // the last job's Data is returned.
                result = GetController().Save(job, AuthenticatedUser.ID);
                if(!result)
                {
                    return this.JsonResponse(result.Messages, HttpStatusCode.Forbidden);
                }
            }
            // For an empty list, result is still default here, and both this check and the throw
            // below act on default.
            if (result)
            {
                return this.JsonResponse(result.Data, System.Net.HttpStatusCode.OK);
            }
            throw result.Exception;
        }

        [HttpPut]
        [Route("AssignToUser")]
        [Authorization("f1db4645-12fe-494a-b87a-1ae5a9bc7e27")]
        public HttpResponseMessage AssignToUser(long userId, [FromBody]long[] jobIdList )
        {
            HttpResponseMessage lastFailedResult = null;
            HttpResponseMessage lastResult = null;
            foreach (var jobId in jobIdList)
            {
                
                // Each job is loaded and stamped with the assignee, the assigning user and the
                // local server time, then saved; a failed save does not stop the remaining jobs.
                var item = new VerificationJob().LoadById(jobId);

                item.AssignedToUserId = userId;                                                                        
                item.AssignedByUserId = AuthenticatedUser.ID;                        
                item.AssignedDate = DateTime.Now;
                // OK and BadRequest are passed as the response's two possible statuses, and
                // IsSuccessStatusCode below detects a failed save; unlike the batch action, Save
                // gets no user ID here.
                lastResult = this.JsonResponse<VerificationJob>(
                    GetController().Save(item),
                    System.Net.HttpStatusCode.OK,
                    System.Net.HttpStatusCode.BadRequest
                );
                if(!lastResult.IsSuccessStatusCode)
                {
                    lastFailedResult = lastResult;                    
                }
            }
            // lastFailedResult keeps the last failure, not the first, because every
            // failure overwrites it. With any failure that response is returned. Otherwise the
            // response of the last job is returned, and for an empty list the result is null.
            return lastFailedResult ?? lastResult;

        }


        [HttpGet]
        [Route("GetAssignedJobs")]
        [Authorization("7df1f833-2f26-4515-8b7d-4096545a464e")]
        public HttpResponseMessage GetAssignedJobs()
        {
            // Jobs are selected for the authenticated user's ID.
            ActionResult<IEnumerable<VerificationJob>> result = GetController().GetAssignedJobs(AuthenticatedUser.ID);
            if (result.Valid)
            {
                return this.JsonResponse(result.Data, System.Net.HttpStatusCode.OK);
            }
            throw result.Exception;
        }


        [HttpGet]
        [Route("GetByVerificationRun")]
        [Authorization("7df1f833-2f26-4515-8b7d-4096545a464e")]
        public HttpResponseMessage GetByVerificationRun(long runId)
        {
            // Here runId comes from the query string, while the ID variant below takes it from the
            // route with a long constraint.
            ActionResult<IEnumerable<VerificationJob>> result = GetController().GetByVerificationRun(runId);
            if (result.Valid)
            {
                return this.JsonResponse(result.Data, System.Net.HttpStatusCode.OK);
            }
            throw result.Exception;
        }

        [HttpGet]
        [Route("GetIdByVerificationRun/{runId:long}")]
        [Authorization("7df1f833-2f26-4515-8b7d-4096545a464e")]
        public HttpResponseMessage GetIdByVerificationRun(long runId)
        {
            // Returns only the job IDs for the run, not the jobs themselves.
            ActionResult<IEnumerable<long>> result = GetController().GetIdByVerificationRun(runId);
            if (result.Valid)
            {
                return this.JsonResponse(result.Data, System.Net.HttpStatusCode.OK);
            }
            throw result.Exception;
        }
    }
}
