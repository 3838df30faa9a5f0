/*
 * Authorizes Web API actions by checking that the request principal is an authenticated user
 * holding a permission key, and answers 403 Forbidden otherwise. The key comes from the attribute
 * or, when left empty, from the controller's public GetAuthenticationKey method, chosen by HTTP
 * verb. An empty key after both lookups lets any authenticated user pass. JwtAuthenticationFilter
 * reads ValidateLicensing to decide whether the license is checked.
 */
using Lordenix;
using ElriDex.UserModule.Models;
using TorviVan.Controllers;
using System;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Web.Http;
using System.Web.Http.Controllers;

namespace TorviVan.Attributes
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public class AuthorizationAttribute : AuthorizeAttribute
    {
        public Guid PermissionKey { get; set; }
        public bool ValidateLicensing { get; set; } = true;

        public AuthorizationAttribute(string permissionKey)
        {
            // Guid.Parse throws FormatException for a malformed string, and this surfaces when the
            // attribute is instantiated.
            PermissionKey = Guid.Parse(permissionKey);
        }

        public AuthorizationAttribute()
        {
            PermissionKey = new Guid();
        }

        protected override bool IsAuthorized(HttpActionContext actionContext)
        {
            if (actionContext == null)
            {
                throw new ArgumentNullException("actionContext");
            }

            var principal = actionContext.ControllerContext.RequestContext.Principal as IUserPrincipal;

            // A principal that is not an IUserPrincipal skips the permission check entirely and
            // passes on authentication alone.
            if (principal == null && actionContext.ControllerContext.RequestContext.Principal != null)
            {
                return actionContext.ControllerContext.RequestContext.Principal.Identity.IsAuthenticated;
            }

            // Also covers a null principal; after a false result, the base OnAuthorization calls
            // HandleUnauthorizedRequest again, which sets the same 403 response.
            if (principal?.Identity == null || principal?.Identity.IsAuthenticated == false || principal.User == null)
            {
                HandleUnauthorizedRequest(actionContext);
                return false;
            }


            if (!CheckPermissionKey(actionContext, PermissionKey))
            {
                HandleUnauthorizedRequest(actionContext);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces the base 401 with 403 Forbidden, so a client cannot tell a missing login from a
        /// missing permission.
        /// </summary>
        protected override void HandleUnauthorizedRequest(HttpActionContext actionContext)
        {
            actionContext.Response = new HttpResponseMessage()
            {
                StatusCode = HttpStatusCode.Forbidden,
                ReasonPhrase = "User is not permitted to execute this request."
            };
        }

        private bool CheckPermissionKey(HttpActionContext actionContext, Guid permissionKey)
        {
            bool containsPermissionKey = false;

            if (permissionKey == default(Guid))
            {
                permissionKey = GetPermissionKeyFromExtendedBaseApiController(actionContext);
            }

            // Guid.Empty after both lookups is treated as no permission required, so the method
            // returns true.
            if (permissionKey != default(Guid))
            {
                if (!(actionContext.RequestContext.Principal is IUserPrincipal userPrincipal) || !userPrincipal.User.HasPermission(permissionKey))
                {
                    return containsPermissionKey;
                }
            }

            containsPermissionKey = true;

            return containsPermissionKey;
        }

        private Guid GetPermissionKeyFromExtendedBaseApiController(HttpActionContext actionContext)
        {
            var permissionKey = new Guid();

            var method = actionContext.ControllerContext.Controller.GetType().GetMethod("GetAuthenticationKey", BindingFlags.Public | BindingFlags.Instance);

            if (method != null)
            {
                // Only GET, PUT, POST and DELETE map to a call type; PATCH, for example, stays
                // Undefined, skips the controller lookup and so requires no permission.
                BaseApiCall callType = BaseApiCall.Undefined;
                switch (actionContext.Request.Method.Method)
                {
                    case "GET":
                        callType = BaseApiCall.Get;
                        break;
                    case "PUT":
                        callType = BaseApiCall.Put;
                        break;
                    case "POST":
                        callType = BaseApiCall.Post;
                        break;
                    case "DELETE":
                        callType = BaseApiCall.Delete;
                        break;
                    default:
                        callType = BaseApiCall.Undefined;
                        break;
                }

                if (callType != BaseApiCall.Undefined)
                {
                    // A null or non-Guid return leaves permissionKey as Guid.Empty, which
                    // CheckPermissionKey treats as unrestricted.
                    Guid.TryParse(method.Invoke(actionContext.ControllerContext.Controller, new object[] { callType }) as string, out permissionKey);
                }
            }

            return permissionKey;
        }
    }
}
