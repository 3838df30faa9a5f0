using Lordenix;
using Lordenix.Data.Databases;
using Lordenix.Security.UserManagement;
using Newtonsoft.Json;
using TorviVan.Attributes;
using TorviVan.Helpers;
using TorviVan.Helpers.Extensions;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web;
using System.Web.Http;
using ElriDex.Helpers;
using ElriDex.Models;

namespace TorviVan.Controllers
{
    [ApiExceptionHandler]
    public abstract class BaseApiController : ApiController
    {
        protected IDatabaseObject Db;

        protected virtual LordenixCore Core
        {
            get
            {
                return HttpContext.Current.GetLordenixCore();
            }
        }

        protected BaseApiController()
            : base()
        {
            // Db comes from the static WebApiCore core when the controller is built, not from the
            // per-request core used by Core; it is null if that core is not set.
            Db = WebApiCore.LordenixCore?.Database;
        }

        public IUser AuthenticatedUser
        {
            get
            {
                // Null when the current request has no core; there is no user in that case either.
                return Core?.CurrentUser;
            }
        }

        /// <summary>
        /// Returns an empty json response with status code
        /// </summary>
        public HttpResponseMessage EmptyJsonResponse(HttpStatusCode statusCode = HttpStatusCode.OK)
        {
            return JsonResponse("{}", statusCode);
        }

        /// <summary>
        /// Private, so only this class can pass a ready-made JSON string. From outside, a string
        /// goes to the object overload and is serialized as a quoted JSON string.
        /// </summary>
        private HttpResponseMessage JsonResponse(string json, HttpStatusCode statusCode = HttpStatusCode.OK)
        {
            return new HttpResponseMessage
            {
                Content = new StringContent(json, Encoding.UTF8, "application/json"),
                StatusCode = statusCode
            };
        }

        /// <summary>
        /// Returns an http response to web with the input object serialized as pure JSON
        /// </summary>
        public HttpResponseMessage JsonResponse(object objectToSerialize, HttpStatusCode statusCode = HttpStatusCode.OK)
        {
            var serializedObject = JsonConvert.SerializeObject(objectToSerialize, Formatting.None,
                JsonSerialization.GetDataAwareSettings());

            return JsonResponse(serializedObject, statusCode);
        }
        /// <summary>
        /// Returns an http response to web based on the input object (returns object.data if type is actionResult, serializedObject otherwise) pure JSON
        /// </summary>
        public HttpResponseMessage JsonResponse<T>(ActionResult<T> result, HttpStatusCode statusCode = HttpStatusCode.OK,
            HttpStatusCode statusCodeError = HttpStatusCode.BadRequest)
        {
            // ActionResult converts to bool as its success flag. On failure only Messages is sent,
            // with statusCodeError (400 by default).
            if (result)
            {
                return JsonResponse(result.Data, statusCode);
            }
            return JsonResponse(result.Messages, statusCodeError);
        }

        /// <summary>
        /// Returns an http response to web with the input object serialized as pure JSON
        /// </summary>
        public HttpResponseMessage JsonResponse(object objectToSerialize, bool serializeCamelCase, HttpStatusCode statusCode = HttpStatusCode.OK)
        {
            // true uses the data-aware settings; false uses the Newtonsoft default settings.
            var serializedObject = serializeCamelCase ? JsonConvert.SerializeObject(objectToSerialize, Formatting.None,
                JsonSerialization.GetDataAwareSettings()) : JsonConvert.SerializeObject(objectToSerialize); 

            return JsonResponse(serializedObject, statusCode);
        }

        /// <summary>
        /// Any OPTIONS request gets 200 with no body.
        /// </summary>
        [HttpOptions]
        public virtual HttpResponseMessage Options() => new HttpResponseMessage { StatusCode = HttpStatusCode.OK };
    }
}
