/*
 * Delegates a module's license check to a LicenseHelper built on WebApiCore.LordenixCore; its
 * exceptions reach the caller.
 */
using LicenseV2ModuleApi.Helpers;

namespace TorviVan.Helpers.Licensing
{
    public static class ModuleLicenseHelper
    {
        public static void CheckLicenseForModuleOrThrow(string moduleCode)
        {

            var helper = new LicenseHelper(WebApiCore.LordenixCore);
            helper.CheckLicenseForModuleOrThrow(moduleCode);
        }
    }
}
