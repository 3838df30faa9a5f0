using Lordenix;
using Lordenix.Helpers.Extentions;
using LicenseV2ModuleApi.Helpers;
using LicenseV2Models.Models;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace LicenseV2ModuleApi
{
    /// <summary>
    /// Static entry point for the licensing module; every setting it stores is process-wide, so a
    /// second call replaces the first.
    /// </summary>
    public static class Licensing
    {
        public static bool LicensingEnabled { get; private set; }

        /// <summary>
        /// Create a static class with this function for easy access Access
        /// </summary>
        /// <param name="core">Use the same core that is used in your WPF app</param>
        /// <param name="entryAssembly">The assembly where the "AssmeblyInfo.cs" file is located. Example: 'System.Reflection.Assembly.GetExecutingAssembly()'</param>
        /// <param name="getDatabaseInformationsFunction">These are the databases that get verified by the license</param>
        /// <param name="ignorePreviousDbOnCheck">Automaticly accept the changes done in the database</param>
        /// <param name="settings">Things like "FrontendVersion" and "DatabaseVersion" (Pass main WPF app info through this. For the module or modules add them with 'PropertyHelper.Properties.Add(key, value)' these will automaticly get send with each license check)</param>
        public static async Task Start(LordenixCore core, Assembly entryAssembly, Func<LordenixCore, IEnumerable<DatabaseInformation>> getDatabaseInformationsFunction = null, bool ignorePreviousDbOnCheck = false, Dictionary<string, object> settings = null, Func<LordenixCore, int> getNumberOfUserSessionsFunction = null)
        {
            // Properties and callbacks must be in place before the helper's first check, because
            // every later packet reads them.
            Init(entryAssembly, getDatabaseInformationsFunction, ignorePreviousDbOnCheck, settings, getNumberOfUserSessionsFunction);

            var licModule = new LicenseHelper(core);
            await licModule.Init();
        }

        /// <summary>
        /// Callbacks passed as null leave any earlier callback in place; only the property bag is
        /// wiped on each call.
        /// </summary>
        public static void Init(Assembly entryAssembly, Func<LordenixCore, IEnumerable<DatabaseInformation>> getDatabaseInformationsFunction, bool ignorePreviousDbOnCheck, Dictionary<string, object> settings, Func<LordenixCore, int> getNumberOfUserSessionsFunction)
        {
            LicensingEnabled = true;

            // Clearing first drops properties from a previous call, so a module must add its own
            // keys again after this runs.
            PropertyHelper.Properties.Clear();

            if (settings != null)
                PropertyHelper.Properties.AddRange(settings);

            if (getDatabaseInformationsFunction != null)
                PacketHelper.GetDatabaseInformations = getDatabaseInformationsFunction;

            PacketHelper.IgnorePreviousDbsOnCheck = ignorePreviousDbOnCheck;

            if (getNumberOfUserSessionsFunction != null)
                PacketHelper.GetNumberOfUserSessions = getNumberOfUserSessionsFunction;

            // Runs after the caller's settings are copied in, so a "ProductCode" in settings wins
            // over the assembly Guid.
            PropertyHelper.LoadAssemblyConfig(entryAssembly);
        }
    }
}
