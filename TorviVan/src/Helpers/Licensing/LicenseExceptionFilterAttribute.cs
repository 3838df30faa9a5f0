/*
 * An exception filter that turns InvalidLicenseException, or any subclass of it, into a 403
 * response with a JSON body. Every other exception is passed to the base filter, and the response
 * is left as it was.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Text;
using System.Web.Http.Filters;
using LicenseV2Models.Exceptions;
using Newtonsoft.Json;

namespace TorviVan.Helpers.Licensing
{
    /// <summary>
    /// Intercepts the License Exception so we could catch it and throw 403
    /// </summary>
    public class LicenseExceptionFilterAttribute : ExceptionFilterAttribute
    {
        public override void OnException(HttpActionExecutedContext actionExecutedContext)
        {
            var exception = actionExecutedContext.Exception;
            if (exception is InvalidLicenseException)
            {
                // The body is an anonymous object whose single Content property carries the
                // exception message.
                var httpResponseMessage = JsonResponse(new {Content = exception.Message}, HttpStatusCode.Forbidden);
                actionExecutedContext.Response = httpResponseMessage;
            }
            else
            {
                base.OnException(actionExecutedContext);
            }
        }

        private static HttpResponseMessage JsonResponse<T>(T obj, HttpStatusCode statusCode)
        {
            // The object is serialized with the project's data-aware settings, so property naming
            // follows those settings.
            var json = JsonConvert.SerializeObject(obj, Formatting.None, JsonSerialization.GetDataAwareSettings());
            return new HttpResponseMessage
            {
                Content = new StringContent(json, Encoding.UTF8, "application/json"),
                StatusCode = statusCode
            };
        }
    }
}
