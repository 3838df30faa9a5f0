/*
 * Replaces Web API's controller lookup with a static, case-insensitive map from controller name to
 * descriptor. The constructor fills the map from module assemblies, the host assembly and
 * TorviVan.dll, but only when an HttpContext is available. SelectController first looks up the
 * route's controller name in that map. When the name is missing, it falls back to the default
 * selector. If that reports 404, the route is rewritten to Error/Handle404 and selection is
 * retried.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Dispatcher;
using System.Web.Http.Metadata;
using TorviVan.Models.Exceptions;
using ElriDex.MEF.Models;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using IHttpController = System.Web.Http.Controllers.IHttpController;

namespace TorviVan.Helpers.MEF
{
    public class HttpControllerSelector : DefaultHttpControllerSelector
    {
        private readonly HttpConfiguration configuration;
        /// <summary>
        /// Static, so every instance shares it and each constructor adds into the same map.
        /// </summary>
        internal static Dictionary<string, HttpControllerDescriptor> ApiControllerTypeMapping { get; set; }
            = new Dictionary<string, HttpControllerDescriptor>(StringComparer.InvariantCultureIgnoreCase);

        public HttpControllerSelector(HttpConfiguration configuration) :
            base(configuration)
        {
            this.configuration = configuration;
            // Without a current request and application instance, nothing is registered and the
            // map keeps whatever it held.
            var appType = HttpContext.Current?.ApplicationInstance?.GetType();
            if (appType != null)
            {
                var baseType = Assembly.GetAssembly(appType.BaseType);
                // The host assembly is reloaded from Bin by its file name rather than from its
                // current location.
                var assemblyPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bin",
                    System.IO.Path.GetFileName(baseType.Location));
                // Registration order is modules, then the host assembly, then TorviVan.dll; a
                // later duplicate name is logged, and registration of that assembly's remaining
                // types stops.
                foreach (ModuleInfo info in MefWebApiHelper.ModuleInfos)
                {
                    registerApiControllers(info.Assembly);
                }
                var asmb = Assembly.LoadFrom(assemblyPath);
                registerApiControllers(asmb);

                // TorviVan.dll is expected in the same Bin folder as the host assembly.
                asmb = Assembly.LoadFrom(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(assemblyPath),"TorviVan.dll"));
                registerApiControllers(asmb);
            }
        }

        public override IDictionary<string, HttpControllerDescriptor> GetControllerMapping()
        {
            return ApiControllerTypeMapping;
        }

        private void registerApiControllers(Assembly assembly)
        {
            try
            {
                foreach (var describedType in assembly.GetTypes().Where(i => typeof(IHttpController).IsAssignableFrom(i)))
                {
                    // The last ten characters are dropped, so "OrdersController" is registered as
                    // "Orders".
                    var controllerName = describedType.Name.Substring(0, describedType.Name.Length - 10);
                    if (ApiControllerTypeMapping.ContainsKey(controllerName))
                    {
                        throw new TorviVanException("Duplicate api controller found: " + describedType.FullName);
                    }
                    ApiControllerTypeMapping.Add(controllerName, new HttpControllerDescriptor(configuration, controllerName, describedType));
                }
            }
            catch (Exception e)
            {
                e.LogException(null, true, null);
            }
        }

        public override HttpControllerDescriptor SelectController(HttpRequestMessage request)
        {
            HttpControllerDescriptor controllerDescriptor = null;
            var controllerName = GetControllerName(request);
            if (!string.IsNullOrEmpty(controllerName))
            {
                // The map already ignores case, so the lowercased name matches the registered
                // "Orders" key.
                controllerName = controllerName.ToLower();
                if (ApiControllerTypeMapping.TryGetValue(controllerName, out HttpControllerDescriptor autoController))
                {
                    return autoController;
                }
            }
            try
            {
                controllerDescriptor = base.SelectController(request);
            }
            catch (HttpResponseException webEx)
            {
                webEx.LogException(null, true, null);
                // Statuses other than 404 are rethrown after logging.
                if (webEx.Response.StatusCode != HttpStatusCode.NotFound)
                {
                    throw;
                }
                var routeValues = request.GetRouteData().Values;
                // These values are written into the request's own route data, so later stages such
                // as action selection see the Error controller and Handle404 action.
                routeValues["controller"] = "Error";
                routeValues["action"] = "Handle404";

                controllerDescriptor = base.SelectController(request);
            }

            return controllerDescriptor;
        }
    }
}
