/*
 * Serves account extensions through ExtendedBaseApiController bound to AccountService and
 * AccountExtension, and adds three lookups of its own. The five overridden key properties give
 * list and by-id reads one shared key, post and put a second, and delete a third. The account
 * lookups call through GetController(). The core/non-core selection instead builds a SegmentHelper
 * on the shared Core.
 */
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Services.Budgeting;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers.Budgeting
{
    [RoutePrefix("api/Account")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class AccountController : ExtendedBaseApiController<AccountService, AccountExtension>
    {
        /// <summary>
        /// This read key is also the one on GetAccountWithSegments, and AccountTypeController and
        /// BudgetTypeController reuse it for several of their reads.
        /// </summary>
        public override string GetAuthorizationKey
        {
            get { return "82b5aa47-b5da-426c-bd02-e6623dee5ea5"; }
        }

        public override string GetIdAuthorizationKey
        {
            get { return "82b5aa47-b5da-426c-bd02-e6623dee5ea5"; }
        }

        public override string PostAuthorizationKey
        {
            get { return "f5910433-a105-4632-b117-cee63c8e8c28"; }
        }

        public override string PutAuthorizationKey
        {
            get { return "f5910433-a105-4632-b117-cee63c8e8c28"; }
        }

        public override string DeleteAuthorizationKey
        {
            get { return "517e342f-9686-4d08-857b-1937adca516f"; }
        }

        [HttpGet]
        [Authorization("f3885b49-b68a-4e59-b790-76f7812abd7f")]
        [Route("GetSageAccount")]
        public HttpResponseMessage GetSageAccount(int accountId)
        {
            // The result is tested as a boolean. On success its Data goes back with 200; on
            // failure its exception is thrown.
            var result = GetController().GetSageAccount(accountId);
            if (result)
            {
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }

            throw result.Exception;
        }

        [HttpGet]
        [Route("withsegments/{accountId}")]
        [Authorization("82b5aa47-b5da-426c-bd02-e6623dee5ea5")]
        public HttpResponseMessage GetAccountWithSegments(long accountId)
        {
            // Both a success and a failure status are passed in, leaving JsonResponse to choose
            // between them based on what GetWithSegments returns.
            return JsonResponse(GetController().GetWithSegments(accountId), HttpStatusCode.OK, HttpStatusCode.BadRequest);
        }

        [HttpGet]
        [Authorization("f5910433-a105-4632-b117-cee63c8e8c28")]
        [Route("GetFunctionCoreNonCoreSelection")]
        public HttpResponseMessage GetFunctionCoreNonCoreSelection()
        {
            // This GET carries the same key as the post and put overrides, not the read key.
            var results = new SegmentHelper(Core).GetFunctionCoreNonCoreSelection();
            return JsonResponse(results, HttpStatusCode.OK);
        }
    }
}
