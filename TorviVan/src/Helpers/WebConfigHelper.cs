/*
 * Reads appSettings values by key, returning an empty string rather than failing when the key is
 * absent.
 */
using System.Configuration;
using System.Linq;

namespace TorviVan.Helpers
{

    public static class WebConfigHelper
    {
        public static string GetAppSetting(string name)
        {
            // Key presence is checked case-insensitively with current-culture rules.
            if (!ConfigurationManager.AppSettings.AllKeys.Contains(name, System.StringComparer.CurrentCultureIgnoreCase))
            {
                return string.Empty;
            }
            return ConfigurationManager.AppSettings.Get(name);
        }
    }
}
