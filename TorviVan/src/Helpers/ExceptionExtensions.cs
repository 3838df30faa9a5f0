using System;
using System.Collections.Generic;
using System.Web;

namespace TorviVan.Helpers
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Logs the exception to the error store, as WebApiCore.LogException does.
        /// </summary>
        public static void LogException(this Exception ex, HttpContext context = null, bool appendFullStackTrace = true, Dictionary<string, string> customData = null)
        {
            WebApiCore.LogException(ex, context, appendFullStackTrace, customData);
        }
    }
}
