/*
 * Gathers the chart-of-accounts endpoints under api/Mscoa on the plain BaseApiController. Unlike
 * the budgeting controllers it has no generic operations or key overrides, so each route names its
 * own key. Every action builds a fresh MscoaService, MscoaHelper, SegmentHelper or
 * AccountValidationHelper over Core and returns its output as JSON. None inspects an ActionResult,
 * so errors surface as exceptions thrown by those helpers. The routes create and approve accounts,
 * validate accounts and report their status, and read or check segment breakdowns.
 */
using ElriDex.Helpers;
using ElriDex.Models;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Services.Budgeting;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers.Budgeting
{
    [RoutePrefix("api/Mscoa")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class MscoaController : BaseApiController
    {
        [HttpPost]
        [Route("CreateAccountsForSDBIP")]
        [Authorization("f3885b49-b68a-4e59-b790-76f7812abd7f")]
        public HttpResponseMessage CreateAccountsForSDBIP([FromBody] long sdbipId)
        {
            // CreateAccountsForObject takes an SDBIP id and an opening-balance id. This route
            // passes the body value first and 0 second, and the next route does the reverse. Both
            // reply with the same fixed text whatever the service did.
            new MscoaService(Core).CreateAccountsForObject(sdbipId, 0);
            return JsonResponse("Account created");
        }

        [HttpPost]
        [Route("CreateAccountsForOpeningBalance")]
        [Authorization("cfd8f561-3d79-487b-89d4-2802ef5a119b")]
        public HttpResponseMessage CreateAccountsForOpeningBalance([FromBody] long openingBalanceId)
        {
            new MscoaService(Core).CreateAccountsForObject(0, openingBalanceId);
            return JsonResponse("Account created");
        }

        [HttpGet]
        [Route("ApproveAllAccounts")]
        [Authorization("6ed265ea-786f-4cfd-afe4-18021bc23264")]
        public HttpResponseMessage ApproveAllAccounts()
        {
            new MscoaService(Core).ApproveAllAccounts();
            // Here true is wrapped by ActionResultHelpers.ReturnValid before serialization, so the
            // client receives whatever that helper builds rather than a bare string.
            return JsonResponse(ActionResultHelpers.ReturnValid(true));
        }

        [HttpPost]
        [Route("ValidateAccounts")]
        [Authorization("82b5aa47-b5da-426c-bd02-e6623dee5ea5")]
        public HttpResponseMessage ValidateAccounts(IEnumerable<AccountExtension> accounts)
        {
            return JsonResponse(new AccountValidationHelper(Core).ValidateAccounts(accounts));
        }

        [HttpPost]
        [Route("GetAccountStatus")]
        [Authorization("82b5aa47-b5da-426c-bd02-e6623dee5ea5")]
        public HttpResponseMessage GetAccountStatus(IEnumerable<AccountExtension> accounts)
        {
            // The service also gets the authenticated user and a fixed Guid. Its output replaces
            // the posted accounts before MscoaHelper.SetAccountStatus shapes the response.
            accounts = new MscoaService(Core).GetAccountsStatus(accounts, AuthenticatedUser, new Guid("bd415885-4dec-4109-beea-b2783c2a9186")); // Get accounts with their status for SDBIP.
            return JsonResponse(new MscoaHelper(Core).SetAccountStatus(accounts));
        }

        /// <summary>
        /// No HTTP-method attribute is present, so Web API's naming convention applies. The Get
        /// prefix makes this action, like GetExistingAccounts, answer GET.
        /// </summary>
        [Route("GetReportCategories")]
        [Authorization("82b5aa47-b5da-426c-bd02-e6623dee5ea5")]
        public HttpResponseMessage GetReportCategories()
        {
            var dt = new MscoaService(Core).GetReportCategories();
            return JsonResponse(dt);
        }


        [Route("GetExistingAccounts")]
        [Authorization("82b5aa47-b5da-426c-bd02-e6623dee5ea5")]
        public HttpResponseMessage GetExistingAccounts()
        {
            // Two separate MscoaHelper instances are built. The inner one loads the existing Evo
            // accounts with the flag set to true, and the outer one filters that list.
            return JsonResponse(new MscoaHelper(Core).FilterExistingAccounts(new MscoaHelper(Core).GetExistingEvoAccounts(true)));
        }

        [HttpPost]
        [Route("GetBreakDownSegments")]
        [Authorization("cdf488ed-ade2-498e-b61d-c7d8eaf675f8")]
        public HttpResponseMessage GetBreakDownSegments(bool fromMapping, [FromBody]SegmentModel segment)
        {
            var dt = new MscoaService(Core).GetBreakdownSegments(fromMapping, segment);
            return JsonResponse(dt);
        }

        [HttpGet]
        [Route("GetSegmentModel")]
        [Authorization("46f681b5-2bb5-461e-a340-0e92929f1898")]
        public HttpResponseMessage GetSegmentModel(string scoaId, int scoaVersion)
        {
            SegmentModel SegmentModel = new SegmentHelper(Core).GetSegmentModelDetails("", scoaVersion, scoaId);
            return JsonResponse(SegmentModel);
        }

        [HttpPost]
        [Route("GetBreakdownSegmentFromParent")]
        [Authorization("cdf488ed-ade2-498e-b61d-c7d8eaf675f8")]
        public HttpResponseMessage GetBreakdownSegmentFromParent(SegmentModel segment)
        {
            var dt = new MscoaService(Core).GetBreakdownSegment(segment);
            return JsonResponse(dt);
        }

        [HttpPost]
        [Route("GetEvolutionSegments")]
        [Authorization("cdf488ed-ade2-498e-b61d-c7d8eaf675f8")]
        public HttpResponseMessage GetEvolutionSegments(SegmentSetupExtension setting)
        {
            var dt = new MscoaService(Core).GetSegmentsFromEvolution(setting);
            return JsonResponse(dt);
        }

        [HttpPost]
        [Route("CheckBreakdownSegmentDescriptionUnique")]
        [Authorization("cdf488ed-ade2-498e-b61d-c7d8eaf675f8")]
        public HttpResponseMessage CheckBreakdownSegmentDescriptionUnique(SegmentModel segment)
        {
            return JsonResponse(new SegmentHelper(this.Core).BreakdownDescriptionIsUnique(segment));
        }
    }
}
