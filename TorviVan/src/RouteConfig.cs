/*
 * Registers the MVC routes, where the first matching route wins, so the order below decides what
 * serves a URL. Handler extensions and favicons are ignored first. Static asset paths then go to
 * the Content controller's Index action, and everything else falls through to the
 * controller/action/id route.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace TorviVan
{
    public static class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            routes.IgnoreRoute("{resource}.ashx/{*pathInfo}");
            routes.IgnoreRoute("{resource}.svc/{*pathInfo}");

            // Ignores favicon.ico at any depth, for example img/favicon.ico.
            routes.IgnoreRoute("{*favicon}", new { favicon = @"(.*/)?favicon.ico(/.*)?" });

            routes.MapRoute(
                name: "Exceptions",
                url: "Exceptions/{resource}/{subResource}",
                defaults: new { controller = "Exceptions", action = "Index", resource = UrlParameter.Optional, subResource = UrlParameter.Optional }
            );

            // Routing matches a string constraint against the whole parameter value, so src must
            // end in a listed extension. Content/css/site.css matches with src css/site.css, but
            // Content/readme.txt does not.
            routes.MapRoute(
                name: "Content",
                url: "Content/{*src}",
                defaults: new { controller = "Content", action = "Index" },
                constraints: new { src = @"(.*?)\.(css|less|jpg|jpeg|png|otf|eot|svg|ttf|woff|woff2)(\?.*)?" }
            );

            routes.MapRoute(
                name: "Fonts",
                url: "Fonts/{*src}",
                defaults: new { controller = "Content", action = "Index" },
                constraints: new { src = @"(.*?)\.(css|less|jpg|jpeg|png|otf|eot|svg|ttf|woff|woff2)(\?.*)?" }
            );

            // Catches font files at any path, such as lib/icons/font.woff2, before Default can
            // read the first segments as a controller and an action.
            routes.MapRoute(
               name: "Fonts1",
               url: "{*src}",
               defaults: new { controller = "Content", action = "Index"},
               constraints: new { src = @"(.*?)\.(ttf|otf|woff|woff2)(\?.*)?" }
           );

            // This constraint accepts any text, so every Scripts/ URL is taken here and sent to
            // Content/Index.
            routes.MapRoute(
                name: "Modules",
                url: "Scripts/{*src}",
                defaults: new { controller = "Content", action = "Index" },
                constraints: new { src = @"(.*?)" }
            );

            routes.MapRoute(
                name: "Bundles",
                url: "Bundles/{*src}",
                defaults: new { controller = "Content", action = "Index" },
                constraints: new { src = @"(.*?)" }
            );

            routes.MapRoute(
                name: "Scripts",
                url: "Scripts/{*src}",
                defaults: new { controller = "Content", action = "Index" },
                constraints: new { src = @"(.*?)\.(js)" }
            );

            // The fallback route. An empty path maps to Home/Index, and Orders/Edit/5 maps to the
            // Orders controller's Edit action with id 5.
            routes.MapRoute(
                name: "Default",
                url: "{controller}/{action}/{id}",
                defaults: new { controller = "Home", action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
