/*
 * Exercises ReportService against the in-memory database with a test permission service that
 * refuses the IDs in its static Denied set and records every ID it is asked about in Asked. The
 * constructor points the model-core fetcher at this test's database and exports the test
 * permission service for MEF. It empties the shared sets, refuses IDs 0 and 2, and seeds the
 * categories Finance (1) and Payroll (2). The tests cover category checks and filtering, default
 * filter values, rewriting placeholders as SQL parameters, deleting a datasource with its
 * dependent rows, and a layout export/import round trip.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using Lordenix.Report;
using ReportContracts.Models;
using ReportModule.BLL.Services;
using ReportModuleApi.Models;
using Xunit;

namespace Program.Tests.Reports
{
    /// <summary>
    /// The rules the report controllers rest on: which reporting categories the user may use, and
    /// how report queries get their parameter values.
    /// </summary>
    [Collection("Reports")]
    public class ReportServiceTests
    {
        private readonly InMemoryDatabase db = new InMemoryDatabase();
        private readonly ReportService service;

        public ReportServiceTests()
        {
            ModelCoreProviderHelper.CoreFetcher = () => db.Core;
            TestPermissionService.Export();
            // Denied and Asked are static and shared by every test, so they are emptied first.
            // Otherwise IDs from an earlier test would change what is refused or what is counted
            // as asked.
            TestPermissionService.Denied.Clear();
            TestPermissionService.Asked.Clear();
            // 0 is refused too, so only the service's own rule lets uncategorised records through.
            TestPermissionService.Denied.UnionWith(new long[] { 0, 2 });

            db.Add("_as_RPM_ReportingCategory", new { ID = 1L, Name = "Finance" });
            db.Add("_as_RPM_ReportingCategory", new { ID = 2L, Name = "Payroll" });

            // The permission service is assigned directly instead of being imported, and SetCore
            // binds the service to this test's database.
            service = new ReportService { permissionService = new TestPermissionService() }.SetCore(db.Core);
        }

        [Theory]
        [InlineData(0, false)] // uncategorised
        [InlineData(1, false)] // permitted category
        [InlineData(2, true)]  // refused category
        [InlineData(9, false)] // no such category: nothing to refuse
        public void CheckCategoryPermitted_RefusesOnlyAnExistingRefusedCategory(long categoryId, bool refused)
        {
            // Record.Exception returns null when nothing is thrown. A permitted or unknown
            // category therefore gives error == null, which matches refused == false.
            var error = Record.Exception(() => service.CheckCategoryPermitted(categoryId));

            Assert.Equal(refused, error is InvalidOperationException);
        }

        [Fact]
        public void CheckHasPermittedCategory_AcceptsAMissingRecord_AndChecksTheRecordsCategory()
        {
            // A null record must pass without throwing. The next call throws because the
            // datasource's category 2 is in Denied.
            service.CheckHasPermittedCategory(null);

            Assert.Throws<InvalidOperationException>(() => service.CheckHasPermittedCategory(new Datasource(db.Core) { ReportingCategory = 2 }));
        }

        [Theory]
        [InlineData(1, 1, false)]
        [InlineData(2, 1, true)]  // the report's category is refused
        [InlineData(1, 2, true)]  // the datasource's category is refused
        public void CheckPermittedCategories_ChecksBothTheReportAndTheDatasource(long reportCategory, long datasourceCategory, bool refused)
        {
            var datasourceId = db.Add("_as_RPM_Datasource", new { Name = "Ledger", ReportingCategory = datasourceCategory });
            var reportId = db.Add("_as_RPM_ReportModel", new { Name = "Budget", ReportingCategory = reportCategory, Datasource = datasourceId });

            // Either category being refused is enough to throw. With 1 and 1, neither ID is in
            // Denied, so no exception is recorded.
            var error = Record.Exception(() => service.CheckPermittedCategories(new ReportParameterModel { ReportId = reportId, DatasourceId = datasourceId }));

            Assert.Equal(refused, error is InvalidOperationException);
        }

        [Fact]
        public void FilterByPermittedCategories_KeepsPermittedItems_AskingOncePerCategory()
        {
            // Categories by index are R0=1, R1=2, R2=0, R3=1 and R4=2. Refused category 2 removes
            // R1 and R4, and uncategorised R2 is kept without asking. Categories 1 and 2 appear
            // twice each but are asked once each, so Asked ends as [1, 2].
            var reports = new[] { 1L, 2L, 0L, 1L, 2L }.Select((c, i) => new ReportModel(db.Core) { Name = "R" + i, ReportingCategory = c }).ToList();

            var names = service.FilterByPermittedCategories(reports).Select(r => r.Name);

            Assert.Equal(new[] { "R0", "R2", "R3" }, names);
            Assert.Equal(new long[] { 1, 2 }, TestPermissionService.Asked);
        }

        [Fact]
        public void FillInDefaults_AddsTheDefaultOfEachFilterWithoutAValue()
        {
            db.Add("_as_RPM_ReportFilters", new { Datasource = 5L, FieldName = "##Year##", DefaultValueStream = "2024" });
            db.Add("_as_RPM_ReportFilters", new { Datasource = 5L, FieldName = "##Region##", DefaultValueStream = "North" });
            db.Add("_as_RPM_ReportFilters", new { Datasource = 6L, FieldName = "##Other##", DefaultValueStream = "x" });
            // Region already has a value, so its default must not replace it. Year has no value
            // and receives its default. The filter on datasource 6 belongs to another datasource
            // and is ignored.
            var parameters = new Dictionary<string, object> { { "##Region##", "South" } };

            service.FillInDefaults(5, ref parameters);

            Assert.Equal(new Dictionary<string, object> { { "##Region##", "South" }, { "##Year##", "2024" } }, parameters);
        }

        [Fact]
        public void GetQueryResult_PassesPlaceholderValuesAsSqlParameters()
        {
            var login = new DatareaderLogins(db.Core);
            // The login's own connection is replaced by the in-memory database.
            typeof(DatareaderLogins).GetField("database", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(login, db.Mock.Object);

            // The Year and Region placeholders become @p0 and @p1. Code has no entry in the
            // dictionary, so it stays in the SQL as literal text. The string "NULL" must be sent
            // as DBNull.Value rather than as text.
            service.GetQueryResult("SELECT * FROM Ledger WHERE Year = ##Year## AND Region = ##Region## AND Code = ##Code##", login,
                new Dictionary<string, object> { { "##Year##", "2024" }, { "##Region##", "NULL" } });

            // RawQueries pairs each query run through the mock with its parameter dictionary.
            // Single asserts that exactly one query ran.
            var run = db.RawQueries.Single();
            Assert.Equal("SELECT * FROM Ledger WHERE Year = @p0 AND Region = @p1 AND Code = ##Code##", run.Key);
            Assert.Equal(new Dictionary<string, object> { { "@p0", "2024" }, { "@p1", DBNull.Value } }, run.Value);
        }

        [Fact]
        public void DeleteDatasource_DeletesItsQueriesRelationsFiltersAndLookups()
        {
            var datasourceId = db.Add("_as_RPM_Datasource", new { Name = "Ledger" });
            // The lookup is linked only through the filter's Lookup column, so its removal shows
            // that deletion follows filters to their lookups.
            var lookupId = db.Add("_as_RPM_ReportLookup", new { Query = "SELECT 1" });
            db.Add("_as_RPM_ReportFilters", new { Datasource = datasourceId, FieldName = "##A##", Lookup = lookupId });
            db.Add("_as_RPM_ReportQuery", new { Datasource = datasourceId, Query = "SELECT 1" });
            db.Add("_as_RPM_ReportRelations", new { Datasource = datasourceId, RelationName = "R" });
            // This query row belongs to a different datasource ID and must survive, which shows
            // deletion is limited to the given datasource's rows.
            db.Add("_as_RPM_ReportQuery", new { Datasource = datasourceId + 100, Query = "SELECT 2" });

            service.DeleteDatasource(new Datasource(db.Core).LoadById(datasourceId));

            Assert.Empty(db.Rows("_as_RPM_Datasource"));
            Assert.Empty(db.Rows("_as_RPM_ReportLookup"));
            Assert.Empty(db.Rows("_as_RPM_ReportFilters"));
            Assert.Empty(db.Rows("_as_RPM_ReportRelations"));
            Assert.Equal("SELECT 2", db.Rows("_as_RPM_ReportQuery").Single()["Query"]);
        }

        [Fact]
        public void PDFReportXML_ExportedForTheDesigner_ImportsBackToTheSameLayout()
        {
            var data = new DataSet();
            data.Tables.Add("Ledger").Columns.Add("Amount", typeof(decimal));
            var reportId = db.Add("_as_RPM_ReportModel", new { Name = "Budget", ReportingCategory = 1L });
            // The layout data is the service's export built from the dataset, the raw layout and
            // the report name. Importing it through the layout controller must store exactly the
            // raw layout string again.
            var layout = new ReportLayout(db.Core) { Report = reportId, LayoutData = service.GeneratePDFReportXML(data, "<XtraReportsLayout />", "Budget") };

            new ReportModuleApi.Api.ReportLayoutController().ImportPDFLayoutDataXML(layout);

            Assert.Equal("<XtraReportsLayout />", db.Rows("_as_RPM_ReportLayout").Single()["LayoutData"]);
        }
    }
}
