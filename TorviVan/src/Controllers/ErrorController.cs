/*
 * Answers requests of every listed HTTP verb with status 404 and a fixed reason phrase, with no
 * body.
 */
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace TorviVan.Controllers
{
    public class ErrorController: BaseApiController
    {
        [AcceptVerbs("GET", "POST", "PUT", "DELETE", "HEAD", "OPTIONS", "PATCH")]
        public HttpResponseMessage Handle404()
        {
            var response = new HttpResponseMessage(HttpStatusCode.NotFound)
            {
                ReasonPhrase = "The requested resource is not found"
            };
            return response;
        }
    }
}
