/*
 * Serves category defaults through ExtendedBaseApiController and adds actions to fetch defaults
 * for a set of keys and to export and import them. Every action delegates to the service instance
 * returned by GetController, so this class only maps routes and authorization keys onto that
 * service.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Web;
using ElriDex.Models;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Services.Budgeting;
using BudgetModule.BLL.Structs;
using BudgetModule.Controllers;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers.Budgeting
{
	[RoutePrefix("api/categoryDefault")]
	[ExcludeFromCodeCoverage]
	public class CategoryDefaultController : ExtendedBaseApiController<CategoryDefaultService, CategoryDefault>
	{
		#region Authorization Keys

		public override string GetAuthorizationKey => "90834ce7-7c29-419c-bd8d-a33ddabaaecf";
		public override string GetIdAuthorizationKey => "558c3724-a66c-47ec-bcd6-154855a304dd";
		/// <summary>
		/// Post and Put share one key string, which ImportDefaults also uses.
		/// </summary>
		public override string PostAuthorizationKey => "7fcc082f-13d7-4e4e-b26e-6e7d8e564839";
		public override string PutAuthorizationKey => "7fcc082f-13d7-4e4e-b26e-6e7d8e564839";
		public override string DeleteAuthorizationKey => "dba8e7e5-2b94-4ff6-9536-6002451f68a7";

		#endregion

		[HttpPost]
		[Route("GetForKeys")]
		[Authorization("558c3724-a66c-47ec-bcd6-154855a304dd")]
		public HttpResponseMessage GetForKeys([FromBody] DefaultKeysModel keysModel)
		{
			// The posted DefaultKeysModel is passed through unchanged, and the service's return
			// value is serialised with 200.
			var result = GetController().GetForKeys(keysModel);
			return JsonResponse(result, HttpStatusCode.OK);
		}

		[HttpGet]
		[Route("ExportDefaults")]
		[Authorization("90834ce7-7c29-419c-bd8d-a33ddabaaecf")]
		public HttpResponseMessage ExportDefaults()
		{
			// The service builds the whole HttpResponseMessage itself, so no JsonResponse wrapping
			// happens here.
			return GetController().ExportDefaults();
		}

		[HttpPost]
		[Route("ImportDefaults")]
		[Authorization("7fcc082f-13d7-4e4e-b26e-6e7d8e564839")]
		public HttpResponseMessage ImportDefaults()
		{
			// Uploaded files are read from the ambient HttpContext rather than a bound parameter,
			// so the action depends on a System.Web-hosted request. The success message is
			// returned whenever ImportDefaults does not throw.
			GetController().ImportDefaults(HttpContext.Current.Request.Files);
			return JsonResponse("Category Defaults successfully imported.", HttpStatusCode.OK);
		}
	}
}
