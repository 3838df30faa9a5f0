/*
 * Checks the dimension module end to end against a fake database: that MEF composes it as a
 * program module whose install creates its tables, that its web API answers through the program's
 * routes, that DimensionQuery builds per-location value columns, and that DimensionBaseModel keeps
 * dimension values intact between base64 JSON, XML and a save. Each test first calls
 * FakeDatabase.Install and may then set its Tables delegate, which these tests write to take a
 * query text and its parameters and return a table or null. The tests then read the fake's
 * CreatedTables and Executed records to see what the code sent.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Dispatcher;
using DimensionBackEnd.Controllers;
using DimensionBackEnd.Models;
using ElriDex.MEF;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Program.Tests.Evoflow;
using Xunit;

namespace Program.Tests.Dimensions
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, so tests that install the shared fake
    /// database do not overlap.
    /// </summary>
    [Collection(FakeDatabase.Collection)]
    public class DimensionTests
    {
        /// <summary>
        /// Limits Web API's controller discovery to the assembly holding DimensionController, so
        /// requests can only reach this module's controllers.
        /// </summary>
        private class ModuleAssemblies : IAssembliesResolver
        {
            public ICollection<Assembly> GetAssemblies() => new[] { typeof(DimensionController).Assembly };
        }

        /// <summary>Sends a signed-in request through the program's routes to the module's controllers.</summary>
        private static HttpResponseMessage Send(HttpMethod method, string path)
        {
            var config = new HttpConfiguration();
            config.Services.Replace(typeof(IAssembliesResolver), new ModuleAssemblies());
            config.MapHttpAttributeRoutes();
            global::TorviVan.App_Start.ApiRouteConfig.RegisterRoutes(config.Routes);
            config.EnsureInitialized();
            using (var server = new HttpServer(config))
            using (var invoker = new HttpMessageInvoker(server))
            {
                var request = new HttpRequestMessage(method, "http://localhost/" + path);
                // A GenericIdentity with a non-empty name counts as authenticated, so the request
                // arrives as a signed-in user with no roles.
                request.SetRequestContext(new HttpRequestContext
                {
                    Configuration = config,
                    Principal = new GenericPrincipal(new GenericIdentity("tester"), new string[0]),
                });
                // Blocks on the send so the test gets the finished response; each call builds its
                // own configuration and server.
                return invoker.SendAsync(request, CancellationToken.None).Result;
            }
        }

        [Fact]
        public void DimensionModuleIsComposedAsAProgramModuleAndCreatesItsTables()
        {
            var fake = FakeDatabase.Install();
            using (var container = new CompositionContainer(new AssemblyCatalog(typeof(DimensionController).Assembly)))
            {
                var module = Assert.Single(container.GetExportedValues<IMefModule>());
                module.Install(new MefInstallationContext(fake.Core));
            }

            Assert.Contains("_as_di_Dimension", fake.CreatedTables);
            Assert.Contains("_as_di_DimensionValue", fake.CreatedTables);
        }

        [Fact]
        public void DimensionApiListsTheDimensions()
        {
            var fake = FakeDatabase.Install();
            // Any query whose text contains "_as_di_Dimension" gets the one FUND row, and that
            // substring also matches longer table names such as _as_di_DimensionValue; all other
            // queries get null.
            fake.Tables = (query, values) => query.Contains("_as_di_Dimension")
                ? FakeDatabase.Table(new[] { "ID", "Code", "Name", "Type", "Icon", "CategoryID" }, new object[] { 4L, "FUND", "Fund", 0, "", 0L })
                : null;

            var response = Send(HttpMethod.Get, "api/dimension");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var dimensions = JArray.Parse(response.Content.ReadAsStringAsync().Result);
            Assert.Equal("Fund", (string)Assert.Single(dimensions)["name"]);
        }

        [Fact]
        public void DimensionFilterApiReturnsOnlyTheFiltersOfTheDimension()
        {
            var fake = FakeDatabase.Install();
            // Rows 1 and 3 belong to dimension 2 and row 2 to dimension 3, so asking for /2 should
            // give Code then Icon; Icon is disabled, so the expected result shows that a disabled
            // filter is still returned.
            fake.Tables = (query, values) => query.Contains("_as_di_DimensionFilter")
                ? FakeDatabase.Table(new[] { "ID", "Field", "Type", "Enabled", "DimensionId" },
                    new object[] { 1L, "Code", 0, true, 2L },
                    new object[] { 2L, "Name", 1, true, 3L },
                    new object[] { 3L, "Icon", 1, false, 2L })
                : null;

            var response = Send(HttpMethod.Get, "api/dimensionfilter/2");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var filters = JArray.Parse(response.Content.ReadAsStringAsync().Result);
            Assert.Equal(new[] { "Code", "Icon" }, filters.Select(f => (string)f["field"]).ToArray());
        }

        [Theory]
        [InlineData(DimensionQuery.QueryType.SubSelect)]
        [InlineData(DimensionQuery.QueryType.Join)]
        public void DimensionValueQueryHasTwoColumnsPerDimensionOfTheLocation(DimensionQuery.QueryType type)
        {
            var fake = FakeDatabase.Install();
            // The name "Area]" ends in a closing bracket, so its code column must come out as
            // [Area]]Code], with the bracket doubled inside the bracketed identifier.
            fake.Tables = (query, values) => query.Contains("_as_di_DimensionLink")
                ? FakeDatabase.Table(new[] { "ID", "Name" }, new object[] { 1L, "Area]" }, new object[] { 2L, "Fund" })
                : null;

            var dimensionQuery = new DimensionQuery();
            dimensionQuery.GenerateDimensionValueQuery(type, 8);

            // The link lookup must have run with location 8, as a long, in its LocationId
            // parameter.
            Assert.Equal(8L, fake.Executed.Single(e => e.Key.Contains("_as_di_DimensionLink")).Value["LocationId"]);
            Assert.Contains("[Area]]Code]", dimensionQuery.SelectClause);
            Assert.Contains("[FundName]", dimensionQuery.SelectClause);
            // For Join queries the condition for dimension 2 must be in the join clause; for
            // SubSelect queries it must be in the select clause.
            Assert.Contains("@dimensionid = 2]", type == DimensionQuery.QueryType.Join ? dimensionQuery.JoinClause : dimensionQuery.SelectClause);
            // The separator after the last column is cut off, and only that.
            Assert.EndsWith(type == DimensionQuery.QueryType.Join ? "[FundName]" : ")", dimensionQuery.SelectClause);
        }

        [Fact]
        public void DimensionValuesRoundTripBetweenJsonAndXml()
        {
            FakeDatabase.Install();
            // Keys are dimension ids and values their chosen values, as the XML check shows for
            // dimension 2 with value 7.
            var json = Base64Json(new Dictionary<string, string> { { "1", "5" }, { "2", "7" } });
            var model = new DimensionBaseModel { DimensionValuesJSON = json };

            Assert.True(model.LoadDimensionValuesFromJSON());
            Assert.Contains("<Value dimensionid=\"2\" value=\"7\" />", model.DimensionValues.ToString());

            model.DimensionValuesJSON = null;
            // With the JSON cleared, the parse must rebuild it from the XML alone; it can equal
            // the original base64 string only if the model writes the same JSON text and byte
            // encoding as Base64Json.
            Assert.True(model.ParseDimensionValuesToJSON());
            Assert.Equal(json, model.DimensionValuesJSON);
        }

        [Fact]
        public void DimensionIdValuesKeepTheirFormWhenALoadedRecordIsSaved()
        {
            var fake = FakeDatabase.Install();
            // Every SELECT, including the load of id 3, returns the one row whose DimensionValues
            // column holds XML; other statements get null.
            fake.Tables = (query, values) => query.TrimStart().StartsWith("SELECT")
                ? FakeDatabase.Table(new[] { "ID", "DimensionValues" }, new object[] { 3L, "<Values><Value dimensionid=\"2\" value=\"7\" /></Values>" })
                : null;
            var model = new DimensionBaseModel();
            model.Load(3);

            model.Save(false);

            // The XML text must reach the last executed statement's parameters exactly as it was
            // loaded.
            Assert.Contains("<Values><Value dimensionid=\"2\" value=\"7\" /></Values>", fake.Executed.Last().Value.Values.Select(v => v?.ToString()));
        }

        /// <summary>
        /// On .NET Framework, Encoding.Default is the system's default code page, so the round trip
        /// also depends on the model decoding with that encoding.
        /// </summary>
        private static string Base64Json(object value) =>
            System.Convert.ToBase64String(Encoding.Default.GetBytes(JsonConvert.SerializeObject(value)));
    }
}
