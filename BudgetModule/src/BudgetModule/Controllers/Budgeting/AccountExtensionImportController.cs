/*
 * Exposes account extension import rows through ExtendedBaseApiController bound to
 * AccountExtensionImportService and AccountExtensionImport. Every overridden key and both extra
 * actions use one and the same authorization key. One extra action returns the imports shaped as
 * account extensions; the other resets the imports. Unlike its sibling controllers, it sets no
 * CORS attribute.
 */
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Services.Budgeting;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace BudgetModule.Controllers.Budgeting
{
    [RoutePrefix("api/AccountExtensionImport")]
    [ExcludeFromCodeCoverage]
    public class AccountExtensionImportController : ExtendedBaseApiController<AccountExtensionImportService, AccountExtensionImport>
    {
        public override string GetAuthorizationKey
        {
            get { return "609f8bbd-1c0c-44eb-b11d-dba214b905ed"; }
        }

        public override string GetIdAuthorizationKey
        {
            get { return "609f8bbd-1c0c-44eb-b11d-dba214b905ed"; }
        }

        public override string PostAuthorizationKey
        {
            get { return "609f8bbd-1c0c-44eb-b11d-dba214b905ed"; }
        }

        public override string PutAuthorizationKey
        {
            get { return "609f8bbd-1c0c-44eb-b11d-dba214b905ed"; }
        }

        public override string DeleteAuthorizationKey
        {
            get { return "609f8bbd-1c0c-44eb-b11d-dba214b905ed"; }
        }

        /// <summary>
        /// Route, verb and authorization are declared in a single attribute list. JsonResponse
        /// receives both the success and the failure status.
        /// </summary>
        [Route("GetAsAccountExtensions"), HttpGet, Authorization("609f8bbd-1c0c-44eb-b11d-dba214b905ed")]
        public HttpResponseMessage GetAsResponseMessage()
        {
            return JsonResponse(GetController().GetAsAccountExtensions(), HttpStatusCode.OK, HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// The reset runs on a GET request and answers with a bare 200 and no body. Any exception
        /// from ResetImports propagates instead of producing a response.
        /// </summary>
        [Route("ResetImports"), HttpGet, Authorization("609f8bbd-1c0c-44eb-b11d-dba214b905ed")]
        public HttpResponseMessage ResetImports()
        {
            GetController().ResetImports();

            return new HttpResponseMessage(HttpStatusCode.OK);
        }
    }
}
