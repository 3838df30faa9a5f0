/*
 * Gathers runtime facts for the budget module. GetApplicationInformation combines the executing
 * assembly's version, the machine name and the database version from update settings.
 * IsAssetVerificationEnabled asks the license helper whether module "AV" is licensed and turns any
 * failure into false.
 */
using Lordenix;
using Lordenix.Helpers.Update.Models;
using TorviVan;
using BudgetModule.BLL.Models.Application;
using LicenseV2ModuleApi.Helpers;
using System;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.BLL.Helpers
{
    public class ApplicationHelper
    {
        private readonly LordenixCore Core;

        public ApplicationHelper(LordenixCore core)
        {
            Core = core;
        }

        public ApplicationInformation GetApplicationInformation()
        {
            var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            // Load must run before DatabaseVersion is read below.
            var settings = new UpdateManagerSettings(Core);
            settings.Load();

            return new ApplicationInformation
            {
                ApplicationLocation = Environment.MachineName,
                ApplicationVersion = version.ToString(),
                DatabaseVersion = settings.DatabaseVersion
            };
        }

        [ExcludeFromCodeCoverage]
        public bool IsAssetVerificationEnabled()
        {
            try
            {
                // The license check uses the static WebApiCore.LordenixCore, while the logging
                // below goes through the injected Core.
                LicenseHelper helper = new LicenseHelper(WebApiCore.LordenixCore, null);

                return helper.IsLicensedForModule("AV");
            }
            catch (Exception x)
            {
                // Any exception, including one from building the helper, is logged and answered as
                // not licensed.
                Core.LogManager.Write(x, "ApplicationHelper.IsAssetVerificationEnabled encountered an exception");
                return false;
            }
        }
    }
}
