/*
 * Serves segment links through ExtendedBaseApiController and adds a lookup of all links for one
 * SCOA version.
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
	[RoutePrefix("api/segmentLink")]
	[ExcludeFromCodeCoverage]
	public class SegmentLinkController : ExtendedBaseApiController<SegmentLinkService, SegmentLink>
	{
		#region Authorization Keys
		public override string GetAuthorizationKey => "1c31d060-250d-4825-ada1-d09f02457e42";
		public override string GetIdAuthorizationKey => "1ef05460-ebcd-434c-b13a-399359e87d8e";
		public override string PostAuthorizationKey => "a1635bab-a701-42a6-be2d-3b4364482383";
		public override string PutAuthorizationKey => "a1635bab-a701-42a6-be2d-3b4364482383";
		public override string DeleteAuthorizationKey => "396b423e-df4e-4de4-aa4b-fe3f80596b13";
		#endregion

		/// <summary>
		/// The route rejects values below 1, so a request for version 0 never reaches the action.
		/// </summary>
		[Route("GetForScoaVersion/{scoaVersionId:long:min(1)}")]
		[HttpGet]
		[Authorization("1ef05460-ebcd-434c-b13a-399359e87d8e")]
		public HttpResponseMessage GetForScoaVersion(int scoaVersionId)
		{
			// The service is called as GetByScoaVersion with the id unchanged; OK and BadRequest
			// are both handed to JsonResponse, the same pairing OpeningBalanceController uses for
			// its valid branch.
			return JsonResponse(GetController().GetByScoaVersion(scoaVersionId), HttpStatusCode.OK, HttpStatusCode.BadRequest);
		}
	}
}
