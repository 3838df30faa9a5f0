/*
 * Reads account types and the Scoa account type mapping, and triggers an account type update for a
 * named system. The reads use a fresh AccountTypeService or ScoaDatabaseHelper built on Core. The
 * update calls a static AccountTypeService method that takes Core explicitly. GetAccountTypes uses
 * AccountController's read key, while the mapping read and the update use its write key.
 */
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Services.Budgeting;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers.Budgeting
{
    [RoutePrefix("api/AccountType")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class AccountTypeController : BaseApiController
    {
        /// <summary>
        /// Builds a new service on every call, so each request works with its own instance.
        /// </summary>
        private AccountTypeService GetService()
        {
            return new AccountTypeService(Core);
        }

        [Route("GetAccountTypes")]
        [Authorization("82b5aa47-b5da-426c-bd02-e6623dee5ea5")]
        [HttpGet]
        public HttpResponseMessage GetAccountTypes()
        {
            var results = GetService().GetAccountTypes();
            return JsonResponse(results, HttpStatusCode.OK);
        }

        [Route("GetScoaAccountTypeMapping")]
        [Authorization("f5910433-a105-4632-b117-cee63c8e8c28")]
        [HttpGet]
        public HttpResponseMessage GetScoaAccountTypeMapping()
        {
            var results = new ScoaDatabaseHelper(Core).GetScoaAccountTypeMapping();
            return JsonResponse(results, HttpStatusCode.OK);
        }

        [HttpPost]
        [Route("UpdateAccountTypes")]
        [Authorization("f5910433-a105-4632-b117-cee63c8e8c28")]
        public HttpResponseMessage UpdateAccountTypes([FromBody] string system)
        {
            AccountTypeService.UpdateAccountTypes(Core, system);
            // Answers 200 with an empty JSON body. Failures inside UpdateAccountTypes propagate as
            // exceptions instead.
            return EmptyJsonResponse(HttpStatusCode.OK);
        }
    }
}
