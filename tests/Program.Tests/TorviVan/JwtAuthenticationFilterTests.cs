/*
 * Runs the JWT authentication filter and the Authorization attribute in in-memory Web API servers
 * backed by a fake database. The probe controllers give the filter actions to guard: one marked
 * Authorization with licensing off, and one whose GetAuthenticationKey returns one permission key
 * for GET and another for POST. The token test resets WebApiCore, serves one server info row and
 * mocks the user service so that user 7 resolves. It then expects OK or Unauthorized depending on
 * the signing secret. The other tests check that server info is refused without a token and that a
 * permission key resolved for one request is not reused for the next.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Controllers;
using ElriDex;
using ElriDex.UserModule.Models;
using ElriDex.UserModule.Services;
using JWT;
using JWT.Algorithms;
using JWT.Serializers;
using Lordenix.Helpers;
using Moq;
using Program.Tests.Evoflow;
using TorviVan;
using TorviVan.Attributes;
using TorviVan.Authentication;
using TorviVan.Controllers;
using Xunit;

namespace Program.Tests.TorviVan
{
    public class TorviVanJwtProbeController : ApiController
    {
        [Authorization(ValidateLicensing = false)]
        public IHttpActionResult Get() => Ok("passed");
    }

    public class TorviVanKeyedProbeController : ApiController
    {
        /// <summary>
        /// New GUIDs are drawn on each run, so only the mocked user's HasPermission setup can match
        /// the GET key.
        /// </summary>
        public static readonly Guid GetKey = Guid.NewGuid(), PostKey = Guid.NewGuid();

        /// <summary>
        /// Returns the GET key for GET calls and the POST key for every other verb, which lets a
        /// test tell which key the attribute checked.
        /// </summary>
        public string GetAuthenticationKey(BaseApiCall call) => (call == BaseApiCall.Get ? GetKey : PostKey).ToString();

        [AcceptVerbs("GET", "POST")]
        public IHttpActionResult Save() => Ok();
    }

    /// <summary>
    /// The JWT filter as WebApiConfig registers it (ClientSecret = the "Secret" setting), in an
    /// in-memory Web API server: a WebApi token whose databaseId names a stored server info and
    /// whose userId names a user reaches the action; a token signed with another secret is refused.
    /// </summary>
    [Collection("TorviVan")]
    public class JwtAuthenticationFilterTests
    {
        /// <summary>
        /// The filter's ClientSecret is the Base64 of the UTF-8 secret text, while tokens are
        /// signed with the raw bytes of that text. The OK case depends on the filter turning this
        /// value back into the same bytes.
        /// </summary>
        private static readonly string Secret = Convert.ToBase64String(Encoding.UTF8.GetBytes("torvivan-test-secret-0123456789"));

        [Theory]
        [InlineData("torvivan-test-secret-0123456789", HttpStatusCode.OK)]
        [InlineData("some-other-secret-9876543210", HttpStatusCode.Unauthorized)]
        public async Task TokenPassesOnlyWhenSignedWithTheSecret(string signingSecret, HttpStatusCode expected)
        {
            var fake = FakeDatabase.Install();
            WebApiCore.GetInstance().Reset();
            WebApiCore.LordenixCore = fake.Core;
            // Only queries that mention ServerInfo return a row, with ID 1 matching the token's
            // databaseId. Every other query gets null.
            fake.Tables = (query, values) => query.Contains("ServerInfo")
                ? FakeDatabase.Table(new[] { "ID", "Name", "ConnectionString", "Server", "Database", "Username" },
                    new object[] { 1L, "Test", "Data Source=127.0.0.1;Initial Catalog=Test", "127.0.0.1", "Test", "sa" })
                : null;
            // TestPermissionService.Export removes TorviVan.dll from the MEF project list, so it
            // is put back before this test runs.
            if (!CompositionHelper.AdditionalProjects.Contains("TorviVan.dll"))
                CompositionHelper.AdditionalProjects.Add("TorviVan.dll");
            var user = new Mock<IUser>();
            user.SetupGet(u => u.ID).Returns(7);
            user.SetupGet(u => u.Username).Returns("tester");
            var users = new Mock<IUserService>();
            users.Setup(s => s.GetById(7)).Returns(user.Object);
            // The token's userId claim of 7 resolves through this mocked service to the user named
            // tester.
            MefExports.GetInstance().UserService = users.Object;

            // Signs with HMAC-SHA256 over a payload naming databaseId 1 and userId 7. Only the
            // signing key differs between the two cases.
            var token = new JwtEncoder(new HMACSHA256Algorithm(), new JsonNetSerializer(), new JwtBase64UrlEncoder())
                .Encode(new Dictionary<string, object> { { "databaseId", 1 }, { "userId", 7 } }, Encoding.UTF8.GetBytes(signingSecret));

            var config = new HttpConfiguration();
            config.Filters.Add(new JwtAuthenticationFilter { ClientSecret = Secret });
            config.Routes.MapHttpRoute("probe", "api/{controller}");
            using (var client = new HttpClient(new HttpServer(config)))
            {
                var request = new HttpRequestMessage(HttpMethod.Get, "http://localhost/api/TorviVanJwtProbe");
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                var response = await client.SendAsync(request);

                Assert.Equal(expected, response.StatusCode);
            }
        }

        /// <summary>
        /// A stored server info record holds the database credentials: without a token it is not answered.
        /// </summary>
        [Fact]
        public async Task ServerInfoIsRefusedWithoutAToken()
        {
            var fake = FakeDatabase.Install();
            WebApiCore.LordenixCore = fake.Core;
            fake.Tables = (query, values) => FakeDatabase.Table(new[] { "ID", "Name", "ConnectionString" },
                new object[] { 1L, "Test", "Data Source=127.0.0.1;Initial Catalog=Test;Password=secret" });

            var config = new HttpConfiguration();
            config.Filters.Add(new JwtAuthenticationFilter { ClientSecret = Secret });
            // The route takes an id so that api/ServerInfo/1 reaches the ServerInfo controller.
            // The row served there carries a password in its connection string.
            config.Routes.MapHttpRoute("probe", "api/{controller}/{id}");
            using (var client = new HttpClient(new HttpServer(config)))
            {
                var response = await client.GetAsync("http://localhost/api/ServerInfo/1");

                Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
            }
        }

        /// <summary>
        /// An [Authorization] without a key checks each request against the key its controller names
        /// for that request's verb, not the one resolved for an earlier request.
        /// </summary>
        [Fact]
        public void KeyResolvedForOneRequestIsNotKeptForTheNext()
        {
            // One attribute instance handles both requests, as a filter registered once would. GET
            // must pass, and the POST that follows must be refused.
            var attribute = new AuthorizationAttribute();
            var user = new Mock<IUser>();
            user.Setup(u => u.HasPermission(TorviVanKeyedProbeController.GetKey)).Returns(true);

            Assert.Null(Authorize(attribute, HttpMethod.Get, user.Object));
            // The mocked user holds only the GET key, so POST gives Forbidden. The
            // null-conditional turns a missing response into a failed equality instead of an
            // exception.
            Assert.Equal(HttpStatusCode.Forbidden, Authorize(attribute, HttpMethod.Post, user.Object)?.StatusCode);
        }

        /// <summary>
        /// Builds an action context for Save on the keyed probe controller with the given verb and
        /// a principal whose User is the mock. It then runs OnAuthorization and returns the
        /// response it set, or null when authorization passed.
        /// </summary>
        private static HttpResponseMessage Authorize(AuthorizationAttribute attribute, HttpMethod method, IUser user)
        {
            var principal = new Mock<IUserPrincipal>();
            principal.SetupGet(p => p.Identity).Returns(new GenericIdentity("tester"));
            principal.SetupGet(p => p.User).Returns(user);
            var controller = new HttpControllerDescriptor(new HttpConfiguration(), "TorviVanKeyedProbe", typeof(TorviVanKeyedProbeController));
            var context = new HttpActionContext(new HttpControllerContext
            {
                Controller = new TorviVanKeyedProbeController(),
                ControllerDescriptor = controller,
                Request = new HttpRequestMessage(method, "http://localhost/api/TorviVanKeyedProbe"),
                RequestContext = new HttpRequestContext { Principal = principal.Object }
            }, new ReflectedHttpActionDescriptor(controller, typeof(TorviVanKeyedProbeController).GetMethod("Save")));

            attribute.OnAuthorization(context);
            return context.Response;
        }
    }
}
