/*
 * Manages links between risks and KPIs through the generic extended controller. The standard verbs
 * and all three extra actions are guarded by the same authorization key. The extra actions are
 * async GET endpoints: unlink a KPI from a risk, list the KPIs linked to a risk, and list the
 * readable KPIs. Each one awaits the service and wraps the result in a JSON 200 response.
 */
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Models.PMS;
using BudgetModule.BLL.Services.PMS;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;

namespace DORDERA.Controllers.Pms
{
  [EnableCors(origins: "*", headers: "*", methods: "*")]
  [RoutePrefix("api/RiskKpiLink")]
  [ExcludeFromCodeCoverage]
  public class RiskKpiLinkController : ExtendedBaseApiController<RiskKpiLinkService, RiskKpiLink>
  {
    #region Overrides
    public override string GetAuthorizationKey => "54eee1ac-d4e1-4b8d-95b1-379b638b97c7";
    public override string GetIdAuthorizationKey => "54eee1ac-d4e1-4b8d-95b1-379b638b97c7";
    public override string PostAuthorizationKey => "54eee1ac-d4e1-4b8d-95b1-379b638b97c7";
    public override string PutAuthorizationKey => "54eee1ac-d4e1-4b8d-95b1-379b638b97c7";
    public override string DeleteAuthorizationKey => "54eee1ac-d4e1-4b8d-95b1-379b638b97c7";
    #endregion
    #region Unlink
    [HttpGet]
    [Route("unlink/{riskId}/{kpiId}")]
    [Authorization("54eee1ac-d4e1-4b8d-95b1-379b638b97c7")]
    public async Task<HttpResponseMessage> UnlinkKpi(long riskId, long kpiId)
    {
      // The route supplies riskId then kpiId, but the service takes them in the order kpiId,
      // riskId. The argument order here must match the service signature.
      await GetController().UnlinkKpi(kpiId, riskId);
      // The response is a literal true once the unlink finishes. If the service throws, the
      // exception propagates and no true is sent.
      return JsonResponse(true, HttpStatusCode.OK);
    }
    #endregion

    #region LinkedKpis
    [HttpGet]
    [Route("LinkedKpis/{riskId}")]
    [Authorization("54eee1ac-d4e1-4b8d-95b1-379b638b97c7")]
    public async Task<HttpResponseMessage> GetLinkedKpis(long riskId)
    {
      var data = await GetController().GetLinkedKpis(riskId);
      return JsonResponse(data, HttpStatusCode.OK);
    }
    #endregion

    /// <summary>
    /// Takes no risk ID, so the list does not depend on a particular risk.
    /// </summary>
    [HttpGet]
    [Route("ReadableKpis")]
    [Authorization("54eee1ac-d4e1-4b8d-95b1-379b638b97c7")]
    public async Task<HttpResponseMessage> GetReadableKpis()
    {
      var data = await GetController().GetReadableKpis();
      return JsonResponse(data, HttpStatusCode.OK);
    }

  }
}
