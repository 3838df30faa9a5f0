/*
 * API authorization contract. Each member inspects the Web API HttpActionContext and returns a
 * bool, and OnAuthorization also takes the permission name to check.
 */
using System.Web.Http.Controllers;

namespace ElriDex.UserModule.Authentication
{
    public interface IApiAuthorization
    {
        bool HandleUnauthorizedRequest(HttpActionContext actionContext);
        bool Maintenance(HttpActionContext actionContext);
        bool IsAuthorized(HttpActionContext actionContext);
        bool OnAuthorization(HttpActionContext actionContext, string permissionName);
        bool TryAuthentication(HttpActionContext actionContext);
    }
}
