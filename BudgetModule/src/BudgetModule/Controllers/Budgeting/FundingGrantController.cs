/*
 * Handles funding grants through ExtendedBaseApiController and adds two actions. One reads all
 * funding allocations for a SCOA version, year and active budget type taken from the route. The
 * other passes a posted batch of grants to UpdateGrantsWithAllocation. Both hand their input
 * straight to the service from GetController and serialise its return value with a 200 status.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Services.Budgeting;
using BudgetModule.Controllers;
using System.Web.Http;

namespace BudgetModule.Controllers.Budgeting
{
	[RoutePrefix("api/FundingGrant")]
	[ExcludeFromCodeCoverage]
	public class FundingGrantController : ExtendedBaseApiController<FundingGrantService, FundingGrant>
	{
		#region Authorization Keys
		public override string GetAuthorizationKey => "a4e89474-f41e-4688-bb44-00e7f8cf1959";
		public override string GetIdAuthorizationKey => "bea0d99d-656a-49c2-b104-5f26c1b3a967";
		public override string PostAuthorizationKey => "fe87c3fb-15c1-4952-a383-0bd761e53f4a";
		public override string PutAuthorizationKey => "fe87c3fb-15c1-4952-a383-0bd761e53f4a";
		public override string DeleteAuthorizationKey => "262598fa-95a0-4850-aa4c-978b7e4df47c";
		#endregion

		[HttpGet]
		[Route("GetAllFundingAllocations/{scoaVersion}/{currentYear}/{activeBudgetType}/")]
		[Authorization("82b5aa47-b5da-426c-bd02-e6623dee5ea5")]
		public HttpResponseMessage GetAllFundingAllocations(int scoaVersion, int currentYear, int activeBudgetType)
		{
			// All three values come from route segments and are passed through in the same order
			// the template lists them.
			return JsonResponse(GetController().GetAllFundingAllocations(scoaVersion, currentYear, activeBudgetType), HttpStatusCode.OK);
		}

		[HttpPost]
		[Route("UpdateGrantsWithAllocation")]
		[Authorization("bea0d99d-656a-49c2-b104-5f26c1b3a967")]
		public HttpResponseMessage UpdateGrantsWithAllocation([FromBody]System.Collections.Generic.IEnumerable<FundingGrant> grants)
		{
			return JsonResponse(GetController().UpdateGrantsWithAllocation(grants), HttpStatusCode.OK);
		}
	}
}
