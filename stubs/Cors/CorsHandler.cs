// Stand-in for System.Web.Http.Cors (Microsoft.AspNet.WebApi.Cors, not served): the message handler that
// config.EnableCors(policy) registers. It answers preflight OPTIONS requests and adds the CORS headers
// that the policy names to every cross-origin response. The [EnableCors] of the action, else of the
// controller, else the policy given to EnableCors applies.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http.Controllers;
using System.Web.Http.Routing;

namespace System.Web.Http.Cors
{
    internal class CorsHandler : DelegatingHandler
    {
        const string Origin = "Origin";
        const string RequestMethod = "Access-Control-Request-Method";
        const string RequestHeaders = "Access-Control-Request-Headers";

        readonly EnableCorsAttribute defaultPolicy;

        public CorsHandler(EnableCorsAttribute defaultPolicy)
        {
            this.defaultPolicy = defaultPolicy;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var origin = Header(request, Origin);
            if (origin == null)
                return await base.SendAsync(request, cancellationToken);

            var requestedMethod = Header(request, RequestMethod);
            if (request.Method == HttpMethod.Options && requestedMethod != null)
                return Preflight(request, origin, requestedMethod);

            var policy = FindPolicy(request, request.Method);
            var response = await base.SendAsync(request, cancellationToken);
            if (policy.AllowsOrigin(origin))
            {
                response.Headers.Add("Access-Control-Allow-Origin", policy.Origins.Contains("*") ? "*" : origin);
                if (policy.ExposedHeaders.Length > 0)
                    response.Headers.Add("Access-Control-Expose-Headers", string.Join(",", policy.ExposedHeaders));
            }
            return response;
        }

        HttpResponseMessage Preflight(HttpRequestMessage request, string origin, string requestedMethod)
        {
            var policy = FindPolicy(request, new HttpMethod(requestedMethod));
            var requestedHeaders = (Header(request, RequestHeaders) ?? "").Split(',').Select(h => h.Trim()).Where(h => h.Length > 0).ToArray();

            if (!policy.AllowsOrigin(origin))
                return request.CreateErrorResponse(HttpStatusCode.BadRequest, "The origin '" + origin + "' is not allowed.");
            if (!policy.AllowsMethod(requestedMethod))
                return request.CreateErrorResponse(HttpStatusCode.BadRequest, "The method '" + requestedMethod + "' is not allowed.");
            var refused = requestedHeaders.FirstOrDefault(h => !policy.AllowsHeader(h));
            if (refused != null)
                return request.CreateErrorResponse(HttpStatusCode.BadRequest, "The header '" + refused + "' is not allowed.");

            // The Web API CORS handler can also add Access-Control-Max-Age and
            // Access-Control-Allow-Credentials to a preflight answer. This stub never sends them,
            // and its policy has no settings for them.
            var response = request.CreateResponse(HttpStatusCode.OK);
            response.Headers.Add("Access-Control-Allow-Origin", policy.Origins.Contains("*") ? "*" : origin);
            response.Headers.Add("Access-Control-Allow-Methods", requestedMethod);
            if (requestedHeaders.Length > 0)
                response.Headers.Add("Access-Control-Allow-Headers", string.Join(",", requestedHeaders));
            return response;
        }

        /// <summary>
        /// The [EnableCors] of the action that the route gives for the method, else of its controller,
        /// else the default policy. Read from the route alone: the controller and action selectors
        /// are left to the dispatch.
        /// </summary>
        EnableCorsAttribute FindPolicy(HttpRequestMessage request, HttpMethod method)
        {
            var configuration = request.GetConfiguration();
            var routeData = request.GetRouteData() ?? configuration.Routes.GetRouteData(request);
            if (routeData == null) return defaultPolicy;

            // Attribute routes carry their actions; other routes name the controller.
            var action = (routeData.GetSubRoutes() ?? new[] { routeData })
                .SelectMany(r => r.Route?.DataTokens != null && r.Route.DataTokens.TryGetValue("actions", out var actions)
                    ? (IEnumerable<HttpActionDescriptor>)actions : Enumerable.Empty<HttpActionDescriptor>())
                .FirstOrDefault(a => a.SupportedHttpMethods.Contains(method));
            var controller = action?.ControllerDescriptor;
            if (controller == null && routeData.Values.TryGetValue("controller", out var name) && name is string controllerName)
                configuration.Services.GetHttpControllerSelector().GetControllerMapping()?.TryGetValue(controllerName, out controller);

            // A [DisableCors] on the action or controller is not looked for here. The Web API CORS
            // handler honours it and adds no CORS headers for that action.
            return action?.GetCustomAttributes<EnableCorsAttribute>().FirstOrDefault()
                ?? controller?.GetCustomAttributes<EnableCorsAttribute>().FirstOrDefault()
                ?? defaultPolicy;
        }

        static string Header(HttpRequestMessage request, string name) =>
            request.Headers.TryGetValues(name, out var values) ? values.FirstOrDefault() : null;
    }
}
