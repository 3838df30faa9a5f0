/*
 * Exposes HTTP actions that approve budget years and switch active budgets. Each call builds a
 * fresh BudgetYearSwitchApproveService over the shared Core and passes the authenticated user's
 * ID. The single-item actions inspect the service result: a failed approval becomes a
 * ValidationException carrying the result's messages, while a failed switch rethrows the exception
 * the result holds. The mass actions forward a BudgetTypeStatusModel and answer with an empty 200
 * unless the service throws.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using ElriDex.Models.Exceptions;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Services.Budgeting;
using BudgetModule.Controllers;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers.Budgeting
{
	[ExcludeFromCodeCoverage]
	[EnableCors("*", "*", "*")]
	[RoutePrefix("api/BudgetYearSwitchApprove")]
	public class BudgetYearSwitchApproveController : BaseApiController
	{
		[Route("ApproveBudgetYear")]
		[HttpPost]
		[Authorization("cdf488ed-ade2-498e-b61d-c7d8eaf675f8")]
		public HttpResponseMessage ApproveBudgetYear(bool includeVirements, [FromBody]long budgetYearId)
		{
			// includeVirements comes from the query string and budgetYearId from the raw request
			// body. The trailing false is a fixed fourth argument. The user ID is cast to int
			// here, while SwitchActiveBudget passes it uncast.
			var result = GetService().ApproveBudgetYear(budgetYearId, (int)AuthenticatedUser.ID, includeVirements, false);

			// The result is tested directly as a condition, so its type must convert to bool; a
			// true result returns its Data with 200.
			if (result)
				return JsonResponse(result.Data, HttpStatusCode.OK);

			throw new ValidationException(result.Messages);
		}

		[Route("MassApproveBudgets")]
		[HttpPost]
		[Authorization("79a13479-c544-45af-86b3-2bb60d67cfe2")]
		public HttpResponseMessage MassApproveBudgets(BudgetTypeStatusModel model)
		{
			// The virement flag is taken from the posted model itself, not from the query string
			// as in ApproveBudgetYear.
			GetService().ApproveAllBudgets(model, (int)AuthenticatedUser.ID, model.IncludeVirements);
			return EmptyJsonResponse(HttpStatusCode.OK);
		}

		[Route("MassSwitchBudgets")]
		[HttpPost]
		[Authorization("1952752f-ee16-4e64-992d-83d06116b162")]
		public HttpResponseMessage MassSwitchBudgets(BudgetTypeStatusModel model)
		{
			GetService().SwitchActiveBudgets(model, (int)AuthenticatedUser.ID);
			return EmptyJsonResponse(HttpStatusCode.OK);
		}

		[Route("SwitchActiveBudget/{id:long}")]
		[HttpGet]
		[Authorization("8de2abe0-10ce-4022-a85c-4b41b3347072")]
		public HttpResponseMessage SwitchActiveBudget(long id)
		{
			var result = GetService().SwitchActiveBudget(id, AuthenticatedUser.ID);

			if (!result)
				throw result.Exception;

			return JsonResponse(result.Data, HttpStatusCode.OK);
		}

		private BudgetYearSwitchApproveService GetService()
		{
			return new BudgetYearSwitchApproveService(Core);
		}
	}
}
