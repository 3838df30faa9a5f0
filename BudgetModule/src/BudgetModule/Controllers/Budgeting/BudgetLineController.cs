/*
 * Exposes budget lines under api/BudgetLine through the generic base controller for the line
 * service and model. It adds one GET route that lists the lines belonging to a budget year id,
 * using the same ActionResult unwrapping as the other budgeting controllers.
 */
using ElriDex.Helpers;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.Budgeting;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;
using BudgetModule.BLL.Services.Budgeting;

namespace BudgetModule.Controllers.Budgeting
{
    [RoutePrefix("api/BudgetLine")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class BudgetLineController : ExtendedBaseApiController<BudgetLineService, BudgetLine>
    {
        public override string GetAuthorizationKey => "82b5aa47-b5da-426c-bd02-e6623dee5ea5";
        public override string GetIdAuthorizationKey => "82b5aa47-b5da-426c-bd02-e6623dee5ea5";
        public override string PostAuthorizationKey => "5f0d722c-3e4f-4166-995f-c3acb36fa2bd";
        public override string PutAuthorizationKey => "5f0d722c-3e4f-4166-995f-c3acb36fa2bd";
        /// <summary>
        /// Unlike the header controller, Delete here returns the same key as Post and Put, so any
        /// caller allowed to write lines may also delete them.
        /// </summary>
        public override string DeleteAuthorizationKey => "5f0d722c-3e4f-4166-995f-c3acb36fa2bd";

        [HttpGet]
        [Route("GetBudgetLinesByYearId/{id:long}")]
        [Authorization("82b5aa47-b5da-426c-bd02-e6623dee5ea5")]
        public HttpResponseMessage GetBudgetLinesByYearId(long id)
        {
            var result = GetController().GetBudgetLinesByYearId(id);

            if (result)
                return JsonResponse(result.Data);

            // On failure no response body is built here; the result's Exception is rethrown for
            // the pipeline to handle.
            throw result.Exception;
        }
    }
}
