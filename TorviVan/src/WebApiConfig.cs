/*
 * Configures Web API with open CORS, a JWT authentication filter when a secret is set, and a
 * license exception filter. It also installs custom controller and action selectors, attribute and
 * convention routes, and JSON-only output.
 */
using TorviVan.Authentication;
using TorviVan.Helpers;
using TorviVan.Helpers.Licensing;
using TorviVan.Helpers.MEF;
using TorviVan.Models.Exceptions;
using TorviVan.Models.UserModule;
using TorviVan.Structs;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Security.Principal;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Controllers;
using System.Web.Http.Dispatcher;

namespace TorviVan
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Allows any origin, header and method, and exposes the two data service version
            // headers to browser scripts.
            var policy = new EnableCorsAttribute("*", "*", "*", "DataServiceVersion, MaxDataServiceVersion");
            config.EnableCors(policy);

            var password = WebConfigHelper.GetAppSetting("Secret");

            // With an empty or missing Secret setting, no JWT filter is added at all.
            if (!string.IsNullOrWhiteSpace(password))
            {
                config.Filters.Add(new JwtAuthenticationFilter
                { ClientSecret = password });
            }

            config.Filters.Add(new LicenseExceptionFilterAttribute());

            config.Services.Replace(typeof(IHttpControllerSelector), new HttpControllerSelector(config));
            config.Services.Replace(typeof(IHttpActionSelector), new HttpActionSelector());
            config.MapHttpAttributeRoutes();
            App_Start.ApiRouteConfig.RegisterRoutes(config.Routes);

            // Browsers that ask for text/html receive JSON. With the XML formatter removed,
            // responses can no longer be written as XML.
            config.Formatters.JsonFormatter.SupportedMediaTypes.Add(new MediaTypeWithQualityHeaderValue("text/html"));
            config.Formatters.Remove(config.Formatters.XmlFormatter);
        }
    }
}
