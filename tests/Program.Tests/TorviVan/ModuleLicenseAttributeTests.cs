using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using Program.Tests.Evoflow;
using TorviVan;
using TorviVan.Attributes;
using TorviVan.Helpers.Licensing;
using Xunit;

namespace Program.Tests.TorviVan
{
    public class TorviVanLicenseProbeController : ApiController
    {
        [ModuleLicense("BUDGET")]
        public IHttpActionResult Get() => Ok("ran");
    }

    /// <summary>
    /// A module action behind [ModuleLicense] with no stored licence: the check refuses, and the
    /// licence exception filter that WebApiConfig registers answers 403 instead of running it.
    /// </summary>
    [Collection("TorviVan")]
    public class ModuleLicenseAttributeTests
    {
        [Fact]
        public async Task ModuleActionIsRefusedWithoutALicence()
        {
            WebApiCore.LordenixCore = FakeDatabase.Install().Core;

            var config = new HttpConfiguration();
            config.Filters.Add(new LicenseExceptionFilterAttribute());
            config.Routes.MapHttpRoute("probe", "api/{controller}");
            using (var client = new HttpClient(new HttpServer(config)))
            {
                var response = await client.GetAsync("http://localhost/api/TorviVanLicenseProbe");

                Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
                Assert.Contains("You do not have license for module: BUDGET", await response.Content.ReadAsStringAsync());
            }
        }
    }
}
