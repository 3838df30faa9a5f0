/*
 * Holds the first exception raised during application startup and, once one is held, turns every
 * request into a visit to the exceptions page. HandleException records the exception. The next
 * Application_BeginRequest logs it to the Exceptional error store once and redirects to
 * Exceptions/info with the logged error's GUID. Application_RequestCompleted then schedules an
 * app-domain unload. While no exception is held, both request handlers do nothing.
 */
using StackExchange.Exceptional;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Web;

namespace TorviVan.App_Start
{
    public class StartupException
    {
        private readonly Exception exception;
        public Exception Exception { get => exception; }
        /// <summary>
        /// Stays null until LogExceptionOnce stores the logged error; its GUID builds every
        /// redirect URL.
        /// </summary>
        public Error Error { get; internal set; }

        public StartupException(Exception exception)
        {
            this.exception = exception;
        }
    }

    public class StartupExceptionHandler
    {
        private StartupException startupException { get; set; }

        private const int shutdownDelay = 3000;
        private const string ExceptionsActionPath = "Exceptions";

        public void Application_BeginRequest(object sender, EventArgs e)
        {
            if (startupException == null) return;

            // Logging must come before the redirect, because the redirect URL uses the GUID of the
            // logged error.
            LogExceptionOnce();

            //we are on the exceptions page?
            if (!HttpContext.Current.Request.Path.Contains(ExceptionsActionPath))
            {
                HttpContext.Current.Response.Redirect("~/Exceptions/info?guid=" + startupException.Error.GUID);
                return;
            }

            //If on exceptions page - make sure we are on the right guid
            var queryParameters = HttpUtility.ParseQueryString(HttpContext.Current.Request.QueryString.ToString());
            // With no guid parameter the request passes through unchanged; a different guid,
            // compared case-insensitively, is redirected to the current one.
            if (queryParameters["guid"] != null)
            {
                if (String.Compare(queryParameters["guid"], startupException.Error.GUID.ToString(), true) != 0)
                {
                    HttpContext.Current.Response.Redirect("~/Exceptions/info?guid=" + startupException.Error.GUID);
                }
            }
        }

        private void LogExceptionOnce()
        {
            //Be thread safe so we only log the exception once.
            lock (startupException)
            {
                // A null Error means not yet logged; checking it inside the lock makes concurrent
                // first requests log the exception exactly once.
                if (startupException?.Error == null)
                {
                    var customRequestData = new Dictionary<string, string>();
                    customRequestData = GetReflectionTypeLoadException(customRequestData);

                    startupException.Error = ErrorStore.LogException(startupException.Exception, null, true, true, customRequestData);
                }
            }
        }

        private Dictionary<string, string> GetReflectionTypeLoadException(Dictionary<string, string> customData)
        {
            var rtle = startupException.Exception as ReflectionTypeLoadException;

            if (rtle == null)
            {
                return customData;
            }

            var extraData = rtle.LoaderExceptions.Select((le, index) => new { Index = index, Message = le.Message })
                .ToDictionary(kvp => string.Format("LoaderException[{0}]", kvp.Index), kvp => kvp.Message);

            // The only caller passes an empty dictionary, so keys such as LoaderException[0]
            // cannot collide in ToDictionary.
            return customData.Union(extraData)
                .ToDictionary(k => k.Key, v => v.Value);
        }

        public void Application_RequestCompleted(object sender, EventArgs e)
        {
            if (startupException != null)
            {
                // Each completed request schedules its own unload 3000 ms later, so the redirect
                // response is sent before the app domain goes down.
                Task.Delay(shutdownDelay).ContinueWith(_ => { HttpRuntime.UnloadAppDomain(); });
            }
        }

        public void HandleException(Exception e)
        {
            // Later exceptions are ignored, so the page reports the first failure.
            if (startupException == null)
            {
                startupException = new StartupException(e);
            }
        }
    }
}
