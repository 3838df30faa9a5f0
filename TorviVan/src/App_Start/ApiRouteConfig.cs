/*
 * Registers the Web API convention routes in an order that matters, because Web API picks the
 * first route whose template, defaults and constraints all fit. Verb-constrained routes come
 * first, then numeric-id GETs, then explicit action names. A final catch-all sends any other api
 * path to the error controller's Handle404 action.
 */
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Routing;

namespace TorviVan.App_Start
{
    public static class ApiRouteConfig
    {
        public static void RegisterRoutes(HttpRouteCollection routes)
        {
            routes.MapHttpRoute(
                "Web API Get All",
                "api/{controller}",
                new { action = "Get" },
                new { httpMethod = new HttpMethodConstraint(HttpMethod.Get) });

            // The id segment here has no constraint, so any two-segment PUT, such as
            // api/orders/abc, reaches the Put action rather than the action route further down.
            routes.MapHttpRoute(
                "Web API Update",
                "api/{controller}/{id}",
                new { action = "Put" },
                new { httpMethod = new HttpMethodConstraint(HttpMethod.Put) });

            routes.MapHttpRoute(
                "Web API Post",
                "api/{controller}",
                new { action = "Post" },
                new { httpMethod = new HttpMethodConstraint(HttpMethod.Post) });

            routes.MapHttpRoute(
                "Web API Delete",
                "api/{controller}/{id}",
                new { action = "Delete" },
                new { httpMethod = new HttpMethodConstraint(HttpMethod.Delete) });

            routes.MapHttpRoute(
                "Web API Options",
                "api/{controller}",
                new { action = "Options" },
                new { httpMethod = new HttpMethodConstraint(HttpMethod.Options) });

            // GET api/orders/5 lands here, because the earlier two-segment routes require PUT or
            // DELETE; the digits-only id constraint leaves api/orders/open for the action route.
            routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional, action = "Get" },
                constraints: new { id = @"\d+" }
            );

            routes.MapHttpRoute(
                name: "Web API Default Request",
                routeTemplate: "api/{controller}/{action}"
            );

            routes.MapHttpRoute(
                name: "Error404",
                routeTemplate: "api/{*url}",
                defaults: new { controller = "Error", action = "Handle404" }
            );
        }
    }
}
