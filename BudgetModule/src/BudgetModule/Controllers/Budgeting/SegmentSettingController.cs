/*
 * Accepts a posted SegmentSettingUpdateModel, applies it through a new SegmentSettingService over
 * Core and answers with an empty 200 unless the update throws.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Services.Budgeting;
using BudgetModule.BLL.Structs;
using BudgetModule.Controllers;
using System.Web.Http;

namespace BudgetModule.Controllers.Budgeting
{
	[ExcludeFromCodeCoverage]
	[RoutePrefix("api/segmentSetting")]
	public class SegmentSettingController : BaseApiController
	{
		[Route("Update")]
		[HttpPost]
		[Authorization("785905a1-6800-40bb-9764-17c0b93845f0")]
		public HttpResponseMessage Update([FromBody]SegmentSettingUpdateModel segmentUpdate)
		{
			new SegmentSettingService(Core).Update(segmentUpdate);
			return EmptyJsonResponse(HttpStatusCode.OK);
		}
	}
}
