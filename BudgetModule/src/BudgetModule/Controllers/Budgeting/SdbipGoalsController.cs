/*
 * Exposes SDBIP goals through ExtendedBaseApiController with no extra actions, so it only supplies
 * the five authorization keys. Both reads share one key, and post, put and delete share another.
 */
using System.Diagnostics.CodeAnalysis;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Services.Budgeting;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers.Budgeting
{
	[RoutePrefix("api/SdbipGoals")]
	[EnableCors("*", "*", "*")]
	[ExcludeFromCodeCoverage]
	public class SdbipGoalsController : ExtendedBaseApiController<SdbipGoalsService, SdbipGoals>
	{
		public override string GetAuthorizationKey => "82b5aa47-b5da-426c-bd02-e6623dee5ea5";
		public override string GetIdAuthorizationKey => "82b5aa47-b5da-426c-bd02-e6623dee5ea5";
		/// <summary>
		/// This write key is the same string that guards ApproveBudgetYear in
		/// BudgetYearSwitchApproveController.
		/// </summary>
		public override string PostAuthorizationKey => "cdf488ed-ade2-498e-b61d-c7d8eaf675f8";
		public override string PutAuthorizationKey => "cdf488ed-ade2-498e-b61d-c7d8eaf675f8";
		public override string DeleteAuthorizationKey => "cdf488ed-ade2-498e-b61d-c7d8eaf675f8";
	}
}
