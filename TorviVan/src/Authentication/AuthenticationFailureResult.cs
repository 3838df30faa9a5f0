/*
 * Builds an authentication-failure response with status 401 unless another code is given. The
 * reason phrase serves both as the HTTP status text and as the plain-text body, and the response
 * is tied to the originating request.
 */
using System.Net.Http;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;

namespace TorviVan.Authentication
{
    public class AuthenticationFailureResult : IHttpActionResult
    {
        public AuthenticationFailureResult(string reasonPhrase, HttpRequestMessage request,
            HttpStatusCode statusCode = HttpStatusCode.Unauthorized)
        {
            ReasonPhrase = reasonPhrase;
            Request = request;
            StatusCode = statusCode;
        }

        public string ReasonPhrase { get; }

        public HttpRequestMessage Request { get; }
        

        public HttpStatusCode StatusCode { get; }

        public Task<HttpResponseMessage> ExecuteAsync(CancellationToken cancellationToken)
        {
            // The response is built at once, so the cancellation token is never observed.
            return Task.FromResult(Execute());
        }

        private HttpResponseMessage Execute()
        {
            var response = new HttpResponseMessage(StatusCode)
            {
                RequestMessage = Request,
                ReasonPhrase = ReasonPhrase,
                Content = new StringContent(ReasonPhrase),
            };
            
            return response;
        }
    }
}
