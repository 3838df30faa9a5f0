/*
 * Serves opening balances through ExtendedBaseApiController and adds a lookup of the MSCOA
 * accounts selected for one opening balance. The lookup result carries its own Valid flag and
 * Message. The action maps these to either the full result with 200 or the message alone with 400.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Web;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Services.Budgeting;
using BudgetModule.Controllers;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers.Budgeting
{
	[ExcludeFromCodeCoverage]
	[RoutePrefix("api/OpeningBalance")]
	[EnableCors("*", "*", "*")]
	public class OpeningBalanceController : ExtendedBaseApiController<OpeningBalanceService, OpeningBalance>
	{
		public override string GetAuthorizationKey => "1b1a6dd4-1138-432b-82b5-ec0cd757062d";
		public override string GetIdAuthorizationKey => "e10f981e-82f1-4fcd-8192-9a7a399a3778";
		public override string PostAuthorizationKey => "0a8e0280-fc90-45af-a3ef-91e98956a93a";
		public override string PutAuthorizationKey => "0a8e0280-fc90-45af-a3ef-91e98956a93a";
		public override string DeleteAuthorizationKey => "7531cf1f-fea4-4888-b499-9903414030a4";

		[Route("GetSelectedMscoaAccounts/{openingBalanceId}")]
		[HttpGet]
		[Authorization("e10f981e-82f1-4fcd-8192-9a7a399a3778")]
		public HttpResponseMessage GetSelectedMscoaAccounts(long openingBalanceId)
		{
			// The openingBalanceId comes from the route segment and is passed unchanged to the
			// service.
			var result = GetController().GetSelectedMscoaAccounts(openingBalanceId);

			// The valid branch serialises the whole result object, so clients receive the Valid
			// flag alongside the data; the invalid branch sends only the message string.
			return result.Valid
				? JsonResponse(result, HttpStatusCode.OK, HttpStatusCode.BadRequest)
				: JsonResponse(result.Message, HttpStatusCode.BadRequest);
		}
	}
}
