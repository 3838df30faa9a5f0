/*
 * Exposes read-only audit log endpoints behind the Authorization attribute. Each action creates
 * its own AuditLogService from the controller's Core, asks it for the data and returns it as JSON
 * with status 200. The service's output is passed through without checks or filtering.
 */
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Services.AuditLogs;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace DORDERA.Controllers.AuditLogs
{
	[RoutePrefix("api/AuditLogs")]
	[EnableCors(origins: "*", headers: "*", methods: "*")]
  [ExcludeFromCodeCoverage]
  public class AuditLogController : BaseApiController
	{
	  [HttpGet]
	  [Route("tables")]
	  [Authorization]
	  public HttpResponseMessage Get()
	  {
	    AuditLogService service = new AuditLogService(Core);
	    var data = service.GetAuditLogTables();
	    return JsonResponse(data, HttpStatusCode.OK);
	  }

	  [HttpGet]
	  [Route("auditdetails/{auditId}/{auditTableName}")]
	  [Authorization]
	  public HttpResponseMessage GetAuditDetails(long auditId, string auditTableName)
	  {
	    AuditLogService service = new AuditLogService(Core);
	    var data = service.GetAuditLogsDetails(auditId, auditTableName);
	    return JsonResponse(data, HttpStatusCode.OK);
	  }

	  /// <summary>
	  /// This shares its C# name with the action above. Web API tells the two apart only by their
	  /// distinct route templates, so each route must keep its own literal prefix.
	  /// </summary>
	  [HttpGet]
	  [Route("getitems/{auditTableName}")]
	  [Authorization]
	  public HttpResponseMessage GetAuditDetails(string auditTableName)
	  {
	    AuditLogService service = new AuditLogService(Core);
	    var data = service.GetItems(auditTableName);
	    return JsonResponse(data, HttpStatusCode.OK);
	  }
	}
}
