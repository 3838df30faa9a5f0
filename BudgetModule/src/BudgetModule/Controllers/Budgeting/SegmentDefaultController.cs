/*
 * Serves segment defaults through ExtendedBaseApiController and adds two reads. The first returns
 * defaults attached to a given object under a SCOA version, fetched through the service. The
 * second returns constant defaults for a segment, taken from SegmentConstants without going
 * through the service.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Constants;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Services.Budgeting;
using BudgetModule.BLL.Structs;
using BudgetModule.Controllers;
using System.Web.Http;

namespace BudgetModule.Controllers.Budgeting
{
	[RoutePrefix("api/segmentDefault")]
	[ExcludeFromCodeCoverage]
	public class SegmentDefaultController : ExtendedBaseApiController<SegmentDefaultService, SegmentDefault>
	{
		#region Authorization Keys

		public override string GetAuthorizationKey => "abf39e6e-0ce9-4c4c-a8e3-7e787e6d053e";
		public override string GetIdAuthorizationKey => "f03789ba-eb8e-4c54-83cd-c39415ffea46";
		public override string PostAuthorizationKey => "c45e15b2-d943-46ef-9bf7-e627c5cef8da";
		public override string PutAuthorizationKey => "c45e15b2-d943-46ef-9bf7-e627c5cef8da";
		public override string DeleteAuthorizationKey => "a928a607-2bc4-464d-bc8a-306be05424d6";

		#endregion

		[HttpGet]
		[Route("GetForObject/{scoaVersion:int:min(1)}/{objectType}/{id:long:min(1)}")]
		[Authorization("f03789ba-eb8e-4c54-83cd-c39415ffea46")]
		public HttpResponseMessage GetForObject(int scoaVersion, string objectType, long id)
		{
			return JsonResponse(GetController().GetForObject(scoaVersion, objectType, id), HttpStatusCode.OK);
		}

		[HttpGet]
		[Route("GetConstantDefaults/{scoaVersion:long:min(1)}/{segmentNo:long:min(1)}")]
		[Authorization("cf80095d-2480-4e02-bde6-2674cac8e284")]
		public HttpResponseMessage GetConstantDefaults(long scoaVersion, long segmentNo)
		{
			// SegmentConstants is built without Core, unlike every other lookup in these
			// controllers.
			var result = new SegmentConstants().GetDefaultsForSegment(scoaVersion, segmentNo);
			return JsonResponse(result, HttpStatusCode.OK);
		}
	}
}
