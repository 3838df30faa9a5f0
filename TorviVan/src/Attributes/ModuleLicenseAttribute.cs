/*
 * Requires a license for the named module before an action, or any action of a controller, runs,
 * and passes the check to ModuleLicenseHelper.CheckLicenseForModuleOrThrow.
 */
using System;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using TorviVan.Helpers.Licensing;


namespace TorviVan.Attributes
{
    [AttributeUsage(AttributeTargets.Class| AttributeTargets.Method,AllowMultiple = false)]
    public class ModuleLicenseAttribute:ActionFilterAttribute
    {
        public string ModuleCode { get;protected set; }

        public ModuleLicenseAttribute(string moduleCode)
        {
            ModuleCode = moduleCode;
        }

        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            // If the helper throws, neither the base filter nor the action runs.
            ModuleLicenseHelper.CheckLicenseForModuleOrThrow(ModuleCode);
            base.OnActionExecuting(actionContext);
        }
        
    }
}
