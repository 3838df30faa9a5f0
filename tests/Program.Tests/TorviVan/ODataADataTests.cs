/*
 * Calls the AData controller directly and inspects the SQL that the fake database records instead
 * of running it. InstallWithRows answers every table query with one Acme/A1 row and every COUNT(*)
 * query with 42. AddStore registers a uniquely named store over TestView on that fake. Get sets
 * the current user to 7 and a fake HttpContext holding the core, then parses the JSON response.
 * The tests check that request options become parameterised SQL, that count-only and distinct
 * requests run one query, that unknown stores are refused before any query, and that the view
 * routing convention picks the view controller only for the view namespace.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Lordenix.AData.Services;
using Lordenix.Data.Databases.MSSQL;
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;
using Moq;
using Newtonsoft.Json.Linq;
using Program.Tests.Evoflow;
using Xunit;

namespace Program.Tests.TorviVan
{
    /// <summary>
    /// The OData views: ODataConfig puts the SQL-view convention first, which sends an entity set
    /// of a view compiled into the view namespace to the shared ODataView controller.
    /// The AData views (GET api/Adata): the stores that the program registers at start through
    /// ADataManager.ADataStoreSetup are answered as a page of rows with a count, the request's
    /// filter, sort, search and paging turned into SQL with parameters on the store's database.
    /// </summary>
    [Collection("TorviVan")]
    public class ODataADataTests
    {
        private static FakeDatabase InstallWithRows()
        {
            var fake = FakeDatabase.Install();
            fake.Tables = (query, values) => FakeDatabase.Table(new[] { "Name", "Code" }, new object[] { "Acme", "A1" });
            // Any query containing COUNT(*) returns 42, so a test can tell that the Count field
            // came from the count query. Other scalar queries get null.
            fake.Scalars = (query, values) => query.Contains("COUNT(*)") ? 42 : null;
            return fake;
        }

        /// <summary>A store of its own per test, on the fake database, as BudgetModuleBLL's ADataStoreHelper adds one.</summary>
        private static string AddStore(FakeDatabase fake)
        {
            // The GUID suffix keeps each test's store name unique within the process-wide
            // ADataManager instance, whose stores stay registered between tests.
            var name = "TestView" + Guid.NewGuid().ToString("N");
            var options = new SQLQueryOptions(fake.Database) { Select = { From = "TestView view" } };
            options.Select.Columns.Add("view.*");
            ADataManager.GetInstance().AddDataStore(name, options);
            return name;
        }

        private static JObject Get(FakeDatabase fake, string query)
        {
            var user = new Mock<global::Lordenix.Security.UserManagement.IUser>();
            user.Setup(u => u.ID).Returns(7);
            fake.Core.CurrentUser = user.Object;
            // The core goes into HttpContext.Current.Items for the controller, and the finally
            // block clears the context so it does not reach later tests.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/api/Adata", ""), new HttpResponse(TextWriter.Null));
            HttpContext.Current.Items["LordenixCore"] = fake.Core;
            try
            {
                var controller = new global::TorviVan.Api.ADataController
                {
                    Request = new HttpRequestMessage(HttpMethod.Get, "http://localhost/api/Adata?" + query),
                    Configuration = new HttpConfiguration()
                };
                return JObject.Parse(controller.Get().Content.ReadAsStringAsync().Result);
            }
            finally
            {
                HttpContext.Current = null;
            }
        }

        [Fact]
        public void AdataGet_AnswersAPageOfAStoreRegisteredAtStart()
        {
            var fake = InstallWithRows();
            var manager = ADataManager.GetInstance();
            // The real setup delegate is saved and restored in finally. SetupComplete is set to
            // false so that this request runs the setup again, here with the program's custom
            // stores.
            var setup = manager.ADataStoreSetup;
            manager.SetupComplete = false;
            manager.ADataStoreSetup = () => global::EvolutionLibrary.Contracts.Helpers.ADataStoreHelper.SetupCustomStores();
            try
            {
                // Skip 20 and top 10 must become OFFSET 20 ROWS FETCH NEXT 10 ROWS ONLY. The
                // filter value Acme must reach the query only as @ConditionName, and user 7 only
                // as @AuthenticatedUser.
                var body = Get(fake, "$table=EvolutionSupplier&$filter=[\"Name\",\"=\",\"Acme\"]&$skip=20&$top=10");

                Assert.Equal(42, (long)body["Count"]);
                Assert.Equal("Acme", (string)body["Results"][0]["Name"]);
                // Executed records every query in order as its SQL text paired with its parameter
                // values, so the page query is the last entry.
                var page = fake.Executed.Last();
                Assert.Contains("FROM [dbo].[Vendor] vendor WITH (NOLOCK)", page.Key);
                Assert.Contains("WHERE  ( [Name] = @ConditionName )", page.Key);
                Assert.Contains("OFFSET 20 ROWS FETCH NEXT 10 ROWS ONLY", page.Key);
                Assert.DoesNotContain("Acme", page.Key);
                Assert.Equal("Acme", page.Value["@ConditionName"]);
                Assert.Equal("7", page.Value["@AuthenticatedUser"]);
            }
            finally
            {
                manager.ADataStoreSetup = setup;
            }
        }

        /// <summary>
        /// Each case gives the request options, a fragment that must appear in the page SQL, and a
        /// value that must appear only among the parameter values; null skips the parameter check.
        /// For contains, the quote-laden value must arrive wrapped in % as a LIKE parameter.
        /// </summary>
        [Theory]
        // filter: conjunctions, operators and quoted commas become parameters, never SQL text
        [InlineData("$filter=[\"Amount\",\">\",\"5\",\"or\",\"Name\",\"contains\",\"x' OR '1'='1\"]",
            "[Amount] > @ConditionAmount OR [Name] LIKE", "%x' OR '1'='1%")]
        [InlineData("$filter=[\"Code\",\"in\",\"A1;B2\"]", "[Code] IN (", "B2")]
        [InlineData("$filter=[\"Name\",\"=\",\"Smith, J\"]", "[Name] = @ConditionName", "Smith, J")]
        // search over several columns: each column its own OR'd LIKE
        [InlineData("searchValue=ac&searchExpr=Name,Code", "OR [Code] LIKE", "%ac%")]
        // sort: a plain column name sorts descending, a JSON list as it says
        [InlineData("$orderBy=Name", "ORDER BY  [Name] DESC", null)]
        [InlineData("$orderBy=[{\"selector\":\"Code\",\"desc\":false}]", "ORDER BY  [Code] ASC", null)]
        public void RequestOptionsBecomeTheQueryOfThePage(string query, string sql, string parameter)
        {
            var fake = InstallWithRows();
            var store = AddStore(fake);

            var body = Get(fake, "$table=" + store + "&" + query);

            Assert.Equal(42, (long)body["Count"]);
            var page = fake.Executed.Last();
            Assert.Contains(sql, page.Key);
            if (parameter != null)
            {
                // OfType<string> skips non-string parameter values, such as numbers, before
                // matching.
                Assert.Contains(parameter, page.Value.Values.OfType<string>());
                Assert.DoesNotContain(parameter, page.Key);
            }
        }

        [Theory]
        [InlineData("$inlinecount=countOnly", "SELECT COUNT(*) FROM (", false)]
        [InlineData("$distinct=Code", "DISTINCT Code", true)]
        public void CountOnlyAndDistinctRunOneQuery(string query, string sql, bool results)
        {
            var fake = InstallWithRows();
            var store = AddStore(fake);

            var body = Get(fake, "$table=" + store + "&" + query);

            // Count-only runs just the COUNT(*) wrapper and returns empty Results. Distinct runs
            // just the DISTINCT select and returns rows. Neither runs the other query.
            Assert.Single(fake.Executed);
            Assert.Contains(sql, fake.Executed[0].Key);
            Assert.Equal(results, body["Results"].HasValues);
        }

        [Fact]
        public void UnregisteredStoreIsRefusedWithoutTouchingTheDatabase()
        {
            var fake = InstallWithRows();

            var body = Get(fake, "$table=NoSuchStore" + Guid.NewGuid().ToString("N"));

            // The refusal comes back as a one-row result whose row carries an Error, with Count 1,
            // and no query reaches the fake database.
            Assert.Equal(1, (long)body["Count"]);
            Assert.Contains("is either not available or allowed", (string)body["Results"][0]["Error"]);
            Assert.Empty(fake.Executed);
        }
    
        [Theory]
        [InlineData(global::TorviVan.OData.ODataModelBuilderHelper.VIEW_NAMESPACE, "ODataView")]
        [InlineData("Lordenix.Models", null)]
        public void ODataEntitySetOfAViewGoesToTheViewController(string typeNamespace, string controller)
        {
            // Both cases use the same entity name, so only the namespace decides: ODataView for
            // the view namespace and null for the other.
            var type = new EdmEntityType(typeNamespace, "as_vwApplicationLog");
            type.AddKeys(type.AddStructuralProperty("ID", EdmPrimitiveTypeKind.Int64, false));
            var set = new EdmEntityContainer("Default", "Container").AddEntitySet("as_vwApplicationLog", type);
            // The path holds only the entity set segment, as a GET of the whole set would.
            var path = new global::Microsoft.AspNet.OData.Routing.ODataPath(new EntitySetSegment(set));

            var selected = new global::TorviVan.OData.ODataSqlViewRoutingConvention()
                .SelectController(path, new HttpRequestMessage(HttpMethod.Get, "http://localhost/odata/as_vwApplicationLog"));

            Assert.Equal(controller, selected);
        }
    }
}
