using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Services;
using BudgetModule.BLL.Structs;

namespace DORDERA.Controllers
{
  /// <summary>
  /// CORS is open to every origin, header and method.
  /// </summary>
  [RoutePrefix("api/PasswordReset")]
  [EnableCors(origins: "*", headers: "*", methods: "*")]
  public class PasswordResetController : BaseApiController
  {
    /// <summary>
    /// Reset your password
    /// </summary>
    /// <param name="model">Requires at least an username</param>
    /// <returns>Not data</returns>
    /// <response code="200">Ok, email sent</response>
    [HttpPost]
    [Route("Reset")]
    [ExcludeFromCodeCoverage]
    public HttpResponseMessage ResetPassword(LoginModel model)
    {
      PasswordResetService service = new PasswordResetService(Core);
      service.ResetPassword(model);
      return EmptyJsonResponse(HttpStatusCode.OK);
    }

    /// <summary>
    /// Changes your password (user required)
    /// </summary>
    /// <param name="model">Old and new password</param>
    /// <returns>Not data</returns>
    /// <response code="200">Password changed</response>
    /// <response code="400">Invalid password</response>
    [HttpPost]
    [Route("Change")]
    [Authorization]
    [ExcludeFromCodeCoverage]
    public HttpResponseMessage ChangePassword(ChangePasswordModel model)
    {
      PasswordResetService service = new PasswordResetService(Core);
      var result = service.ChangePassword(AuthenticatedUser.ID, model);

      // Responds with 200 when the result is valid and 400 otherwise.
      return JsonResponse(result, HttpStatusCode.OK, HttpStatusCode.BadRequest);
    }
  }
}
