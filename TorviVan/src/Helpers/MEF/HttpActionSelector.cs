/*
 * An action selector that retries a failed action lookup against ErrorController's Handle404
 * action. It does this when the default selector reports 404 Not Found or 405 Method Not Allowed,
 * so unmatched actions and verbs reach one error handler.
 */
using System.Net;
using System.Web.Http;
using System.Web.Http.Controllers;
using TorviVan.Controllers;

namespace TorviVan.Helpers.MEF
{
    public class HttpActionSelector : ApiControllerActionSelector
    {
        public override HttpActionDescriptor SelectAction(HttpControllerContext controllerContext)
        {
            HttpActionDescriptor actionDescriptor = null;
            try
            {
                actionDescriptor = base.SelectAction(controllerContext);
            }
            catch (HttpResponseException webEx)
            {
                // The exception is logged before the status check, so rethrown failures are logged
                // too.
                webEx.LogException(null, true, null);
                HttpStatusCode statusCode = webEx.Response.StatusCode;
                // Only 404 and 405 are redirected; any other status from the base selector
                // propagates unchanged.
                if (statusCode != HttpStatusCode.NotFound
                    && statusCode != HttpStatusCode.MethodNotAllowed)
                {
                    throw;
                }
                // Route value, controller and descriptor must all point at ErrorController, and an
                // attribute route's sub-routes be dropped, before the second base call, or it matches
                // against the original controller's actions again.
                controllerContext.RouteData.Values["action"] = "Handle404";
                controllerContext.RouteData.Values.Remove("MS_SubRoutes");
                IHttpController custom404Controller = new ErrorController();
                controllerContext.Controller = custom404Controller;
                controllerContext.ControllerDescriptor = new HttpControllerDescriptor(
                    controllerContext.Configuration, "Error", custom404Controller.GetType());
                actionDescriptor = base.SelectAction(controllerContext);
            }
            return actionDescriptor;
        }
    }
}
