/*
 * Serves virement batches through ExtendedBaseApiController and adds actions for building,
 * validating and posting virement lines. Batch-level work goes through the service from
 * GetController: new filters, saving lines and posting. Account lookup, filter values and
 * validation instead use VirementHelper or VirementValidationHelper instances built on Core for
 * each call. Budget types and virement transactions are read straight from their data objects with
 * GetList. The validation actions echo back the same line objects they received after the helper
 * has processed them.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using Lordenix.DataAwareObject;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Services.Budgeting;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers.Budgeting
{
	[RoutePrefix("api/Virement")]
	[EnableCors("*", "*", "*")]
	[ExcludeFromCodeCoverage]
	public class VirementController : ExtendedBaseApiController<VirementBatchService, VirementBatch>
	{
		#region Authorization Keys

		public override string GetAuthorizationKey => "835f4167-0f37-4094-a1be-fbd9bf6e1941";
		public override string GetIdAuthorizationKey => "94418c13-baa3-4ca5-a28a-4c2f660d6ae1";
		public override string PostAuthorizationKey => "18baa874-e30f-40b7-9150-d527cbee8792";
		public override string PutAuthorizationKey => "18baa874-e30f-40b7-9150-d527cbee8792";
		public override string DeleteAuthorizationKey => "1934161d-dfaf-458c-9094-8263f10fe3d6";

		#endregion

		[Route("GetNewFilters")]
		[HttpGet]
		[Authorization("94418c13-baa3-4ca5-a28a-4c2f660d6ae1")]
		public HttpResponseMessage GetNewFilters()
		{
			var result = GetController().GetNewFilters();
			return JsonResponse(result, HttpStatusCode.OK);
		}

		/// <summary>
		/// virementBatchId comes from the route and lines from the body, since Web API binds a
		/// non-simple type such as IEnumerable&lt;VirementLine&gt; from the body by default.
		/// </summary>
		[Route("PostVirementLines/{virementBatchId}")]
		[HttpPost]
		[Authorization("18baa874-e30f-40b7-9150-d527cbee8792")]
		public HttpResponseMessage PostVirementLines(long virementBatchId, IEnumerable<VirementLine> lines)
		{
			GetController().PostVirementLines(virementBatchId, lines);
			return EmptyJsonResponse(HttpStatusCode.OK);
		}

		[Route("GetAccountsForLine")]
		[HttpPost]
		[Authorization("18baa874-e30f-40b7-9150-d527cbee8792")]
		public HttpResponseMessage GetAccountsForLine(VirementLine line)
		{
			// A new VirementHelper is built for each request, and its account list for the posted
			// line is returned as is.
			return JsonResponse(new BLL.Helpers.VirementHelper(Core).GetAccountsFromLine(line), HttpStatusCode.OK);
		}

		[HttpPost]
		[Route("GetFilterValues")]
		[Authorization("18baa874-e30f-40b7-9150-d527cbee8792")]
		public HttpResponseMessage GetFilterValues(VirementSegmentFilter filter)
		{
			// FilterOnLevel picks the source: a value of 1 or more queries node values, while 0 or
			// any negative value falls back to segment values.
			if (filter.FilterOnLevel >= 1)
				return JsonResponse(new BLL.Helpers.VirementHelper(Core).GetNodeFilterValues(filter), HttpStatusCode.OK);

			return JsonResponse(new BLL.Helpers.VirementHelper(Core).GetSegmentFilterValues(filter), HttpStatusCode.OK);
		}

		[Route("GetBudgetTypes")]
		[HttpGet]
		[Authorization("94418c13-baa3-4ca5-a28a-4c2f660d6ae1")]
		public HttpResponseMessage GetBudgetTypes()
		{
			// Every budget type is listed, with no filter passed to GetList.
			var result = new BudgetType(Core).GetList<BudgetType>();
			return JsonResponse(result, HttpStatusCode.OK);
		}

		[Route("PostVirements")]
		[HttpPost]
		[Authorization("0c844c05-cf7e-49e3-a68a-cc9e4a910330")]
		public HttpResponseMessage PostVirements([FromBody]long virementBatchId)
		{
			// The batch id is read from the raw request body and posted together with the
			// authenticated user's ID; this action has a key string of its own.
			GetController().PostVirements(virementBatchId, AuthenticatedUser.ID);
			return EmptyJsonResponse(HttpStatusCode.OK);
		}

		[Route("GeVirementTransactions/{id:long}")]
		[HttpGet]
		[Authorization("835f4167-0f37-4094-a1be-fbd9bf6e1941")]
		public HttpResponseMessage GeVirementTransactions(long id)
		{
			// The route id is matched against the SdbipId field through a one-entry filter
			// dictionary, and the matching VirementTransaction records are returned.
			var result = new VirementTransaction(Core).GetList<VirementTransaction>(new Dictionary<string, object> { { "SdbipId", id } });
			return JsonResponse(result, HttpStatusCode.OK);
		}

		[Route("ValidateVirementLines")]
		[HttpPost]
		[Authorization("18baa874-e30f-40b7-9150-d527cbee8792")]
		public HttpResponseMessage ValidateVirementLines([FromBody] IEnumerable<VirementLine> lines)
		{
			// Any return value from the helper is ignored and the response is the posted lines, so
			// validation results reach the client only through those objects or through a thrown
			// exception.
			new BLL.Helpers.VirementValidationHelper(Core).ValidateVirementLines(lines);
			return JsonResponse(lines, HttpStatusCode.OK);
		}

		[Route("ValidateVirementLine")]
		[HttpPost]
		[Authorization("18baa874-e30f-40b7-9150-d527cbee8792")]
		public HttpResponseMessage ValidateVirementLine([FromBody] VirementLine line)
		{
			// As with the batch version, the same line object is returned after the helper has
			// processed it.
			new BLL.Helpers.VirementValidationHelper(Core).ValidateVirementLine(line);
			return JsonResponse(line, HttpStatusCode.OK);
		}
	}
}
