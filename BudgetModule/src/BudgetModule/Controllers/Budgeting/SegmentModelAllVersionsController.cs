/*
 * Serves SegmentModelAllVersions records through ExtendedBaseApiController and adds a details
 * lookup by segment code and SCOA version. Every action here, inherited or added, is tied to the
 * same single authorization key string.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Services.Budgeting;
using BudgetModule.Controllers;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers.Budgeting
{
	[ExcludeFromCodeCoverage]
	[EnableCors("*", "*", "*")]
	[RoutePrefix("api/SegmentModelAllVersions")]
	public class SegmentModelAllVersionsController : ExtendedBaseApiController<SegmentModelAllVersionsService, SegmentModelAllVersions>
	{
		#region Authorization Keys

		public override string GetAuthorizationKey => "46f681b5-2bb5-461e-a340-0e92929f1898";
		public override string GetIdAuthorizationKey => "46f681b5-2bb5-461e-a340-0e92929f1898";
		public override string DeleteAuthorizationKey => "46f681b5-2bb5-461e-a340-0e92929f1898";
		public override string PostAuthorizationKey => "46f681b5-2bb5-461e-a340-0e92929f1898";
		public override string PutAuthorizationKey => "46f681b5-2bb5-461e-a340-0e92929f1898";

		#endregion

		[HttpGet]
		[Authorization("46f681b5-2bb5-461e-a340-0e92929f1898")]
		[Route("GetSegmentDetails")]
		public HttpResponseMessage GetSegmentDetails(string code, int scoaVersion)
		{
			// The lookup goes through a SegmentHelper built on Core rather than the controller's
			// service. Both code and scoaVersion are bound from the query string.
			return JsonResponse(new SegmentHelper(Core).GetSegmentModelDetails(code, scoaVersion), HttpStatusCode.OK);
		}
	}
}
