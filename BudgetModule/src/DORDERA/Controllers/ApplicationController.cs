/*
 * Serves a single authorized GET under api/application that returns, as JSON with status 200,
 * whatever ApplicationHelper builds from the controller's Core. CORS is opened to any origin,
 * header and method.
 */
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Services;
using Hangfire;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

using TorviVan.Attributes;
using TorviVan.Controllers;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using LicenseV2Models;
using Newtonsoft.Json;
using BudgetModule.Helpers;
using Lordenix.Helpers;
using Evoflow.Models;
using Hangfire.SqlServer;
using Lordenix.DataAwareObject;

namespace DORDERA.Controllers
{
	/// <summary>
	/// Controller for application information.
	/// </summary>
	[RoutePrefix("api/application")]
	[EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
	public class ApplicationController : BaseApiController
	{
		
		[HttpGet]
		[Authorization]
		public HttpResponseMessage Get()
		{
			// A fresh ApplicationHelper is made on each request from the base controller's Core.
			var appHelper = new ApplicationHelper(Core);
			return JsonResponse(appHelper.GetApplicationInformation(), HttpStatusCode.OK);
		}
		
	
	}


}
