using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using Lordenix.Data.Databases;
using StackExchange.Exceptional;
using TorviVan;
using Xunit;

namespace Program.Tests.TorviVan
{
    public class TorviVanCorsProbeController : ApiController
    {
        public IHttpActionResult Get() => Ok("cors");
    }

    [Collection("TorviVan")]
    public class CorsAndErrorLogTests
    {
        /// <summary>
        /// WebApiConfig registers the program's CORS policy: a cross-origin answer carries the
        /// allowed origin and the exposed OData headers.
        /// </summary>
        [Fact]
        public async Task WebApiConfig_SendsTheCorsHeaders()
        {
            var config = new HttpConfiguration();
            WebApiConfig.Register(config);
            using (var client = new HttpClient(new HttpServer(config)))
            {
                var request = new HttpRequestMessage(HttpMethod.Get, "http://localhost/api/TorviVanCorsProbe");
                request.Headers.Add("Origin", "http://client.example");
                var response = await client.SendAsync(request);

                Assert.Equal("*", response.Headers.GetValues("Access-Control-Allow-Origin").Single());
                Assert.Contains("DataServiceVersion", response.Headers.GetValues("Access-Control-Expose-Headers").Single());
            }
        }

        /// <summary>
        /// An exception logged through WebApiCore (here a database error, whose query and
        /// connection go into the custom data) is stored and listed on the exceptions page.
        /// </summary>
        [Fact]
        public void LoggedException_IsStoredAndListed()
        {
            var message = "lookup failed " + Guid.NewGuid();
            WebApiCore.LogException(new LordenixDatabaseException(null, null, message, "SELECT * FROM UM_User"), appendFullStackTrace: false);

            var page = new StringWriter();
            var context = new HttpContext(new HttpRequest("", "http://localhost/Exceptions", ""), new HttpResponse(page));
            new HandlerFactory().GetHandler(context, "GET", "http://localhost/Exceptions", null).ProcessRequest(context);

            Assert.Contains(message, page.ToString());
        }
    }
}
