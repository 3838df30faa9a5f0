/*
 * Exposes two administrative GET actions: one runs a year-end procedure for a new rolling year,
 * and one switches between SCOA versions. Each goes through a freshly created
 * ScoaVersionAndRollingYearService over Core. Parameters come from the query string, and the
 * service's return value is sent back unchanged with 200.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Services.Budgeting;
using BudgetModule.Controllers;
using System.Web.Http.Cors;
using System.Web.Http;

namespace BudgetModule.Controllers.Budgeting
{
	[ExcludeFromCodeCoverage]
	[RoutePrefix("api/ScoaVersionAndRollingYear")]
	[EnableCors("*", "*", "*")]
	public class ScoaVersionAndRollingYearController : BaseApiController
	{
		[Route("RunYearEndProcedure")]
		[HttpGet]
		[Authorization("46f681b5-2bb5-461e-a340-0e92929f1898")]
		public HttpResponseMessage RunYearEndProcedure(int newRollingYearId)
		{
			var result = GetService().RunYearEndProcedure(newRollingYearId);
			return JsonResponse(result, HttpStatusCode.OK);
		}

		[Route("SwitchScoa")]
		[HttpGet]
		[Authorization("35b24734-7a86-44e1-9e11-8effaf112d9c")]
		public HttpResponseMessage SwitchScoa(int fromScoa, int toScoa, string system)
		{
			// fromScoa, toScoa and system are passed through as given; the controller performs no
			// check on any of them.
			var result = GetService().SwitchScoa(fromScoa, toScoa, system);
			return JsonResponse(result, HttpStatusCode.OK);
		}

		private ScoaVersionAndRollingYearService GetService()
		{
			return new ScoaVersionAndRollingYearService(Core);
		}
	}
}
