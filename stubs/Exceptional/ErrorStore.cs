// Stand-in for StackExchange.Exceptional (not served): the error store, kept in memory. LogException
// stores each exception with its request and custom data; a repeat of a stored error (same application,
// type, message and stack, and same machine when rolled up per server) counts as a duplicate of it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace StackExchange.Exceptional
{
    public class ErrorStore
    {
        private static ErrorStore defaultStore;
        private static string applicationName;
        private readonly List<Error> errors = new List<Error>();

        /// <summary>The store LogException writes to; in memory until Setup names another.</summary>
        public static ErrorStore Default => defaultStore ?? (defaultStore = new ErrorStore());

        /// <summary>Set by the application to collect data of its own for an error; the caller of
        /// LogException invokes it and passes the data on.</summary>
        public static Action<Exception, HttpContext, Dictionary<string, string>> GetCustomData { get; set; }

        public static void Setup(string applicationName, ErrorStore store)
        {
            ErrorStore.applicationName = applicationName;
            defaultStore = store;
        }

        public static Error LogException(Exception ex, HttpContext context, bool appendFullStackTrace = false, bool rollupPerServer = false, Dictionary<string, string> customData = null, string applicationName = null)
        {
            var error = new Error
            {
                GUID = Guid.NewGuid(),
                ApplicationName = applicationName ?? ErrorStore.applicationName,
                MachineName = Environment.MachineName,
                CreationDate = DateTime.UtcNow,
                Type = ex.GetType().FullName,
                Source = ex.Source,
                Message = ex.Message,
                Detail = ex.ToString(),
                StatusCode = (ex as HttpException)?.GetHttpCode(),
                CustomData = customData == null ? new Dictionary<string, string>() : new Dictionary<string, string>(customData),
                DuplicateCount = 1,
            };
            error.ErrorHash = (error.ApplicationName + "|" + error.Type + "|" + error.Detail + (rollupPerServer ? "|" + error.MachineName : "")).GetHashCode();
            if (appendFullStackTrace)
                error.Detail += Environment.NewLine + Environment.NewLine + "Full Trace:" + Environment.NewLine + Environment.NewLine + Environment.StackTrace;

            if (context != null)
            {
                try
                {
                    var request = context.Request;
                    error.Host = request.Url.Host;
                    error.Url = request.Url.PathAndQuery;
                    error.HTTPMethod = request.HttpMethod;
                    error.IPAddress = request.UserHostAddress;
                }
                catch (HttpException)
                {
                    // No request during Application_Start: the error is stored without one.
                }
            }

            return Default.Log(error);
        }

        /// <summary>Stores the error, or counts it on a stored one with the same hash and returns that.</summary>
        private Error Log(Error error)
        {
            lock (errors)
            {
                var stored = errors.FirstOrDefault(e => e.ErrorHash == error.ErrorHash);
                if (stored != null)
                {
                    stored.DuplicateCount++;
                    return stored;
                }
                errors.Add(error);
                return error;
            }
        }

        /// <summary>All stored errors, newest first.</summary>
        internal List<Error> GetAll()
        {
            lock (errors)
                return errors.OrderByDescending(e => e.CreationDate).ToList();
        }
    }
}
