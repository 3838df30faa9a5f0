/*
 * Blocks an action with 402 Payment Required when the module it names is switched off in the app
 * settings. OnAuthorization is overridden, so the base user-authentication check never runs. The
 * attribute still counts as an AuthorizeAttribute, which makes JwtAuthenticationFilter treat the
 * action as non-anonymous.
 */
using ElriDex.Enums;
using TorviVan.Helpers;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Controllers;

namespace TorviVan.Attributes
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public class ModuleEnabledAttribute : AuthorizeAttribute
    {
        public Module Module { get; set; }

        public ModuleEnabledAttribute(Module module)
        {
            Module = module;
        }

        protected override void HandleUnauthorizedRequest(HttpActionContext actionContext)
        {
            actionContext.Response = new HttpResponseMessage()
            {
                StatusCode = HttpStatusCode.PaymentRequired,
                ReasonPhrase = "No license for this module"
            };
        }

        public override void OnAuthorization(HttpActionContext actionContext)
        {
            if (actionContext == null)
            {
                throw new ArgumentNullException("actionContext");
            }

            // Undefined means no module restriction, so the action runs.
            if (Module == Module.Undefined) return;

            if (!IsModuleEnabled(Module))
            {
                HandleUnauthorizedRequest(actionContext);
            }
        }

        private bool IsModuleEnabled(Module module)
        {
            // Each setting must equal exactly the lowercase string true, so a value of True
            // disables the module, and any module not listed here is always refused.
            switch (module)
            {
                case Module.PmsModule:
                    return WebConfigHelper.GetAppSetting("PmsEnabled") == "true";
                case Module.ContractRetentionModule:
                    return WebConfigHelper.GetAppSetting("ContractRetentionEnabled") == "true";
                case Module.AssetVerificationModule:
                    return WebConfigHelper.GetAppSetting("AssetVerificationEnabled") == "true";
                case Module.ArrearsModule:
                    return WebConfigHelper.GetAppSetting("ArrearsEnabled") == "true";
                default:
                    return false;
            }
        }
    }
}
