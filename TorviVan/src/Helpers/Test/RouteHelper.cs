/*
 * A test helper that reports which controller type and action name a request would reach through
 * the project's custom selectors. By default it uses the application's WebApiConfig. The
 * constructor matches the request against the configured routes and stores the route data and
 * configuration on the request, where the selectors read them. GetActionName selects the
 * controller first, because the action selector needs a controller descriptor.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Dispatcher;
using System.Web.Http.Hosting;
using System.Web.Http.Routing;
using TorviVan.Helpers.MEF;

namespace TorviVan.Helpers.Test
{
    public class RouteHelper
    {
        private readonly HttpConfiguration config;
        private readonly HttpRequestMessage request;
        private readonly IHttpRouteData routeData;
        private readonly IHttpControllerSelector controllerSelector;
        private HttpControllerContext controllerContext;
        private readonly IHttpActionSelector actionSelector;

        public RouteHelper(HttpRequestMessage req, HttpConfiguration conf = null)
        {
            config = conf ?? GetDefaultHttpConfiguration();
            // Routes registered through attributes are only present after the configuration is
            // initialized, so this must come before GetRouteData.
            config.EnsureInitialized();

            request = req;

            routeData = config.Routes.GetRouteData(request);
            // Selection reads these through request.GetRouteData(), so both must be set before any
            // selector runs.
            request.Properties[HttpPropertyKeys.HttpRouteDataKey] = routeData;
            request.Properties[HttpPropertyKeys.HttpConfigurationKey] = config;

            controllerContext = new HttpControllerContext(config, routeData, request);
            actionSelector = new HttpActionSelector();
            // Building this selector fills the shared static controller map only when
            // HttpContext.Current is available, which is usually not the case in a test.
            controllerSelector = new HttpControllerSelector(config);
        }

        public string GetActionName()
        {
            // A fresh context is built each time, so the action selector sees the current
            // descriptor and route values rather than stale ones.
            RebuildControllerContext();
            return actionSelector.SelectAction(controllerContext).ActionName;
        }

        private void RebuildControllerContext()
        {
            var controllerDescriptor = controllerSelector.SelectController(request);
            controllerContext = new HttpControllerContext(config, routeData, request)
            {
                ControllerDescriptor = controllerDescriptor,
            };
        }

        public Type GetControllerType()
        {
            return controllerSelector.SelectController(request).ControllerType;
        }

        private HttpConfiguration GetDefaultHttpConfiguration()
        {
            var conf = new HttpConfiguration();
            WebApiConfig.Register(conf);
            // Model validator providers are removed, so this test configuration performs no model
            // validation.
            conf.Services.Clear(typeof(System.Web.Http.Validation.ModelValidatorProvider));
            return conf;
        }
    }
}
