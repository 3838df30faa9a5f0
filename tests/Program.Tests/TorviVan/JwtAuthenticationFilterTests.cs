using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web.Http;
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
using Xunit;

namespace Program.Tests.TorviVan
{
    public class TorviVanJwtProbeController : ApiController
    {
        [Authorization(ValidateLicensing = false)]
        public IHttpActionResult Get() => Ok("passed");
    }

    /// <summary>
    /// The JWT filter as WebApiConfig registers it (ClientSecret = the "Secret" setting), in an
    /// in-memory Web API server: a WebApi token whose databaseId names a stored server info and
    /// whose userId names a user reaches the action; a token signed with another secret is refused.
    /// </summary>
    [Collection("TorviVan")]
    public class JwtAuthenticationFilterTests
    {
        private static readonly string Secret = Convert.ToBase64String(Encoding.UTF8.GetBytes("torvivan-test-secret-0123456789"));

        [Theory]
        [InlineData("torvivan-test-secret-0123456789", HttpStatusCode.OK)]
        [InlineData("some-other-secret-9876543210", HttpStatusCode.Unauthorized)]
        public async Task TokenPassesOnlyWhenSignedWithTheSecret(string signingSecret, HttpStatusCode expected)
        {
            var fake = FakeDatabase.Install();
            WebApiCore.GetInstance().Reset();
            WebApiCore.LordenixCore = fake.Core;
            fake.Tables = (query, values) => query.Contains("ServerInfo")
                ? FakeDatabase.Table(new[] { "ID", "Name", "ConnectionString", "Server", "Database", "Username" },
                    new object[] { 1L, "Test", "Data Source=127.0.0.1;Initial Catalog=Test", "127.0.0.1", "Test", "sa" })
                : null;
            if (!CompositionHelper.AdditionalProjects.Contains("TorviVan.dll"))
                CompositionHelper.AdditionalProjects.Add("TorviVan.dll");
            var user = new Mock<IUser>();
            user.SetupGet(u => u.ID).Returns(7);
            user.SetupGet(u => u.Username).Returns("tester");
            var users = new Mock<IUserService>();
            users.Setup(s => s.GetById(7)).Returns(user.Object);
            MefExports.GetInstance().UserService = users.Object;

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
    }
}
