/*
 * Serves risk records through the generic extended controller, which handles the standard verbs
 * with the keys declared below. Creation and listing are overridden to bring in the signed-in
 * user. The mitigate, confirm and cancel actions await a service result and return its Data with
 * 200 when Valid, otherwise its Messages with 400.
 */
using TorviVan.Attributes;
using TorviVan.Controllers;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;

using BudgetModule.BLL.Models.PMS;
using BudgetModule.BLL.Services.PMS;
using BudgetModule.BLL.Structs.PMS;

namespace DORDERA.Controllers.Pms
{
  [EnableCors(origins: "*", headers: "*", methods: "*")]
  [RoutePrefix("api/Risk")]
  [ExcludeFromCodeCoverage]
  public class RiskController : ExtendedBaseApiController<RiskService, Risk>
  {
    #region Override
    /// <summary>
    /// Get and get-by-id share one key, post and put share a second, and delete has a third.
    /// </summary>
    public override string GetAuthorizationKey => "87e2e042-d888-4634-904e-9903b5405d06";
    public override string GetIdAuthorizationKey => "87e2e042-d888-4634-904e-9903b5405d06";
    public override string PostAuthorizationKey => "54eee1ac-d4e1-4b8d-95b1-379b638b97c7";
    public override string PutAuthorizationKey => "54eee1ac-d4e1-4b8d-95b1-379b638b97c7";
    public override string DeleteAuthorizationKey => "145c9b77-1603-48e9-8672-1a551ffb05b7";

    [HttpPost]
    [Authorization]
    public override HttpResponseMessage Post(Risk data)
    {
      // The creator is always set from the authenticated user, so any CreatedById sent by the
      // client is overwritten before the base Post stores it.
      data.CreatedById = AuthenticatedUser.ID;

      return base.Post(data);
    }

    [HttpGet]
    [Authorization]
    public override HttpResponseMessage Get()
    {
      // The base Get is replaced: the caller's user ID goes to the service, so the list depends on
      // who is asking.
      return JsonResponse(GetController().GetWithResponsiblePersons(AuthenticatedUser.ID), HttpStatusCode.OK);
    }
    #endregion

    [HttpPost]
    [Route("mitigate")]
    [Authorization]
    public async Task<HttpResponseMessage> MitigateRisk(RiskMitigation mitigation)
    {
      var result = await GetController().MitigateRisk(mitigation,AuthenticatedUser.ID);

      // An invalid result becomes a 400 carrying the service's messages instead of data.
      if(result.Valid)
        return JsonResponse(result.Data, HttpStatusCode.OK);

      return JsonResponse(result.Messages, HttpStatusCode.BadRequest);
    }

    [HttpGet]
    [Route("confirmMitigation/{riskId}")]
    [Authorization]
    public async Task<HttpResponseMessage> ComfirmMitigation(long riskId)
    {
      // The signed-in user's ID goes along with the risk ID, so the service knows who is
      // confirming.
      var result = await GetController().ConfirmMitigation(riskId, AuthenticatedUser.ID);

      if (result.Valid)
        return JsonResponse(result.Data, HttpStatusCode.OK);

      return JsonResponse(result.Messages, HttpStatusCode.BadRequest);
    }

    [HttpPost]
    [Route("cancel")]
    [Authorization]
    public async Task<HttpResponseMessage> CancelRisk(CancelRisk risk)
    {
      // Cancellation follows the same Valid/Data/Messages pattern as mitigation.
      var result = await GetController().CancelRisk(risk, AuthenticatedUser.ID);

      if (result.Valid)
        return JsonResponse(result.Data, HttpStatusCode.OK);

      return JsonResponse(result.Messages, HttpStatusCode.BadRequest);
    }
  }
}
