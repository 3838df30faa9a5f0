/*
 * Exposes workflow member extensions through the generic extended controller, with one key for all
 * standard verbs. Three extra actions use a second key: look up by member ID, check whether a
 * workflow object is editable, and reopen a flow. Each action calls the service once and returns
 * the result as JSON with status 200.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Models.Workflow;
using BudgetModule.BLL.Services.Workflow;

using Evoflow.Models;


namespace DORDERA.Controllers.Workflow
{
  [RoutePrefix("api/workflowmemberextension")]
  [EnableCors(origins: "*", headers: "*", methods: "*")]
  [ExcludeFromCodeCoverage]
  public class WorkflowMemberExtensionController : ExtendedBaseApiController<WorkflowMemberExtensionService, WorkflowMemberExtension>
  {
    #region Override

    public override string GetAuthorizationKey => "3f2fbdf0-b812-4ec0-95b7-7d2f537978e1";
    public override string GetIdAuthorizationKey => "3f2fbdf0-b812-4ec0-95b7-7d2f537978e1";
    public override string PostAuthorizationKey => "3f2fbdf0-b812-4ec0-95b7-7d2f537978e1";
    public override string PutAuthorizationKey => "3f2fbdf0-b812-4ec0-95b7-7d2f537978e1";
    public override string DeleteAuthorizationKey => "3f2fbdf0-b812-4ec0-95b7-7d2f537978e1";




    #endregion

    /// <summary>
    /// Has no verb attribute, so Web API's naming convention maps it to GET because the name starts
    /// with "Get".
    /// </summary>
    [Authorization("80345581-c3a1-43ca-98cd-d33564cef222")]
    [Route("GetByMemberId/{memberId}")]
    public HttpResponseMessage GetByMemberId(long memberId)
    {
      return JsonResponse(GetController().GetByMemberId(memberId), HttpStatusCode.OK);
    }

    [Authorization("80345581-c3a1-43ca-98cd-d33564cef222")]
    [Route("IsEditable/{category}/{objectId}")]
    public HttpResponseMessage GetByMemberId(int category, long objectId)
    {
      // The raw int is cast straight to WorkflowCategories. C# allows any integer in that cast,
      // even one that matches no named value.
      return JsonResponse(GetController().IsEditable((Enums.WorkflowCategories)category, objectId), HttpStatusCode.OK);
    }

    [HttpPost]
    [Route("reopen")]
    [Authorization("80345581-c3a1-43ca-98cd-d33564cef222")]
    public HttpResponseMessage Reopen([FromBody] FlowCeateModel model)
    {
      // The whole authenticated user object goes to the service, not just the ID.
      bool result = GetController().Reopen(model, AuthenticatedUser);
      return JsonResponse(result, HttpStatusCode.OK);
    }
  }

}
