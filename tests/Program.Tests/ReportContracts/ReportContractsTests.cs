/*
 * Checks the report contracts on an InMemoryDatabase, with ModelCoreProviderHelper.CoreFetcher
 * returning its core so code that fetches a core sees the same rows. Dashboards are stored and
 * read back by name, and requests for missing ones throw. EnableDashboards turns each stored
 * reader login into a client-based and a server-based data source. A filter's stored default is
 * turned into display text by parameter type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DevExpress.DashboardCommon;
using DevExpress.DashboardWeb;
using Lordenix.Helpers;
using Program.Tests.Reports;
using ReportContracts.Enums;
using ReportContracts.Exceptions;
using ReportContracts.Helpers;
using ReportContracts.Models;
using Xunit;

namespace Program.Tests.ReportContracts
{
    /// <summary>
    /// The report contracts the report jobs rest on: dashboard and data source storage, the
    /// dashboard set-up from the stored logins, and filter display values.
    /// </summary>
    [Collection("Reports")]
    public class ReportContractsTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test starts with an empty database.
        /// </summary>
        private readonly InMemoryDatabase db = new InMemoryDatabase();

        public ReportContractsTests()
        {
            // CoreFetcher is static; the shared "Reports" collection keeps the classes that set it
            // from running in parallel.
            ModelCoreProviderHelper.CoreFetcher = () => db.Core;
        }

        [Fact]
        public void DashboardStorage_KeepsDashboardsByName_WithTheTitleFromTheLayout()
        {
            var storage = new CustomDashboardStorage(db.Core);
            var layout = XDocument.Parse("<Dashboard><Title Text=\"Budget overview\" /></Dashboard>");

            // The returned ID is the given name, and the title is taken from the layout's Title
            // Text attribute into the stored row.
            var id = storage.AddDashboard(layout, "budget");

            Assert.Equal("budget", id);
            Assert.Equal("Budget overview", db.Rows("_as_RPM_ReportDashboards").Single()["Title"]);
            Assert.Equal("budget", storage.GetAvailableDashboardsInfo().Single().ID);
            Assert.Equal(layout.ToString(), storage.LoadDashboard("budget").ToString());
        }

        [Fact]
        public void DashboardStorage_RefusesDashboardsItDoesNotHold()
        {
            var storage = new CustomDashboardStorage(db.Core);

            // An unknown name gives KeyNotFoundException on save but RecordNotFoundException on
            // load and delete.
            Assert.Throws<KeyNotFoundException>(() => storage.SaveDashboard("missing", new XDocument(new XElement("Dashboard"))));
            Assert.Throws<RecordNotFoundException>(() => storage.LoadDashboard("missing"));
            Assert.Throws<RecordNotFoundException>(() => storage.DeleteDashboard("missing"));
        }

        [Fact]
        public void EnableDashboards_OffersEachLoginAsAClientAndAServerDataSource_ServedOnTheServer()
        {
            // The password is encrypted through DatareaderLogins itself, so the seeded row carries
            // the same EncryptedPassword the model computes from PassWord.
            var password = new global::Lordenix.Report.DatareaderLogins(db.Core) { PassWord = "secret" }.EncryptedPassword;
            db.Add("_as__DatareaderLogins", new { Name = "Finance", ServerName = "127.0.0.1", DatabaseName = "Budget", UserName = "reader", EncryptedPassword = password });

            MvcHelpers.EnableDashboards(db.Core);

            var sources = DashboardConfigurator.Default.DataSourceStorage;
            // The one login "Finance" yields two IDs, one per prefix; sorting makes the comparison
            // independent of storage order.
            Assert.Equal(new[] { "Client-based: Finance", "Server-based: Finance" }, sources.GetDataSourcesID().OrderBy(s => s).ToArray());
            // The client-based source's XML is stored under "Client" to check that loading it
            // through CustomDataSourceStorage gives server processing mode.
            db.Add("_as_RPM_ReportDashboardSources", new { Name = "Client", DatasourceXML = sources.GetDataSource("Client-based: Finance").ToString() });
            var served = new DashboardSqlDataSource();
            served.LoadFromXml(new CustomDataSourceStorage(db.Core).GetDataSource("Client").Root);
            Assert.Equal(DataProcessingMode.Server, served.DataProcessingMode);
        }

        [Theory]
        [InlineData(null, ReportParameterTypes.Text, "-")]
        [InlineData("NULL", ReportParameterTypes.Text, "-")]
        [InlineData("2024-06-30T00:00:00", ReportParameterTypes.Date, "2024-06-30")]
        [InlineData("2024-06-30T00:00:00", ReportParameterTypes.Text, "2024-06-30T00:00:00")]
        public void FilterDisplayValue(string stored, ReportParameterTypes type, string shown)
        {
            // Per the cases: null and the text "NULL" both show as "-", a Date-typed value keeps
            // only its date part, and a Text-typed value shows unchanged.
            Assert.Equal(shown, new ReportFilter(db.Core) { DefaultValueStream = stored, Type = type }.GetDisplayValue());
        }
    }
}
