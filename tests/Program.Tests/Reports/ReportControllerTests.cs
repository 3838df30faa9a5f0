/*
 * Drives the report module's Web API controllers directly against a fresh InMemoryDatabase per
 * test, reached through ModelCoreProviderHelper.CoreFetcher. TestPermissionService is exported
 * with category 2 denied, and the constructor seeds the categories Finance (1) and Payroll (2).
 * Each test then checks what a controller call leaves in or returns from the rows, read back
 * through db.Rows: permission filtering, filter placeholders, refused deletes, imports, the home
 * dashboard and filter lookups.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Lordenix.Helpers;
using ReportContracts.Enums;
using ReportContracts.Models;
using ReportModuleApi.Api;
using Xunit;

namespace Program.Tests.Reports
{
    /// <summary>
    /// Report jobs through the module's Web API controllers, on the in-memory database.
    /// </summary>
    [Collection("Reports")]
    public class ReportControllerTests
    {
        private readonly InMemoryDatabase db = new InMemoryDatabase();

        public ReportControllerTests()
        {
            ModelCoreProviderHelper.CoreFetcher = () => db.Core;
            TestPermissionService.Export();
            // Denied is static, so it is cleared before 2 is added; otherwise entries from an
            // earlier test would remain.
            TestPermissionService.Denied.Clear();
            TestPermissionService.Denied.Add(2);
            // Explicit IDs let later rows refer to the categories; Add keeps a given ID.
            db.Add("_as_RPM_ReportingCategory", new { ID = 1L, Name = "Finance" });
            db.Add("_as_RPM_ReportingCategory", new { ID = 2L, Name = "Payroll" });
        }

        private static string Body(HttpResponseMessage response)
        {
            // Blocks until the response body has been read as text.
            return response.Content.ReadAsStringAsync().Result;
        }

        [Fact]
        public void ReportGet_ListsTheFinishedReportsOfPermittedCategories()
        {
            db.Add("_as_RPM_ReportModel", new { Name = "Budget", ReportingCategory = 1L, Unfinished = false });
            db.Add("_as_RPM_ReportModel", new { Name = "Salaries", ReportingCategory = 2L, Unfinished = false });
            // Salaries sits in the denied category 2 and Draft is unfinished, so only Budget is
            // expected in the body.
            db.Add("_as_RPM_ReportModel", new { Name = "Draft", ReportingCategory = 1L, Unfinished = true });

            var body = Body(new ReportController().Get());

            Assert.Contains("Budget", body);
            Assert.DoesNotContain("Salaries", body);
            Assert.DoesNotContain("Draft", body);
        }

        [Fact]
        public void ReportingCategoryGet_RefusesACategoryTheUserMayNotSee()
        {
            // Category 2 is denied in the constructor, so reading it is expected to throw.
            Assert.Throws<InvalidOperationException>(() => new ReportingCategoryController().Get(2L));
        }

        [Fact]
        public void QueryUpdateWithFilters_KeepsOneFilterPerPlaceholder()
        {
            var datasourceId = db.Add("_as_RPM_Datasource", new { Name = "Ledger", ReportingCategory = 1L });
            // ##Year## already has a custom caption, while ##Old## no longer appears in the query
            // below.
            db.Add("_as_RPM_ReportFilters", new { Datasource = datasourceId, FieldName = "##Year##", Caption = "Financial year" });
            db.Add("_as_RPM_ReportFilters", new { Datasource = datasourceId, FieldName = "##Old##", Caption = "Old" });

            new ReportQueryController().UpdateWithFilters(new ReportQuery(db.Core)
            {
                Datasource = datasourceId,
                QueryTableName = "Ledger",
                Query = "SELECT * FROM Ledger WHERE Year = ##Year## AND (Region = ##Region## OR ##Region## IS NULL)"
            });

            // ToDictionary throws on a repeated FieldName, so this also checks one row per
            // placeholder: Old removed, Year keeping its caption, and Region captioned from the
            // name without its hashes.
            var filters = db.Rows("_as_RPM_ReportFilters").ToDictionary(f => (string)f["FieldName"], f => (string)f["Caption"]);
            Assert.Equal(2, filters.Count);
            Assert.Equal("Financial year", filters["##Year##"]);
            Assert.Equal("Region", filters["##Region##"]);
            Assert.True((bool)db.Rows("_as_RPM_ReportQuery").Single()["MainQuery"]);
        }

        [Fact]
        public void DatasourceDelete_IsRefusedWhileReportsUseIt()
        {
            var datasourceId = db.Add("_as_RPM_Datasource", new { Name = "Ledger", ReportingCategory = 1L });
            db.Add("_as_RPM_ReportModel", new { Name = "Budget", ReportingCategory = 1L, Datasource = datasourceId });

            // The datasource is still referenced by a report, so the delete is expected to answer
            // BadRequest and keep the row.
            var response = new DatasourceController().Delete(datasourceId);

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.Single(db.Rows("_as_RPM_Datasource"));
        }

        [Fact]
        public void ImportReports_WithAReplacedNameMatchingNoReport_AddsTheReport()
        {
            var export = new ReportExport();
            // ReplacedName "Gone" matches no stored report, so the import is expected to add
            // Budget as a new row.
            export.ReportRecords.Add(new ImportRecord<ReportModel>(new ReportModel(db.Core) { Name = "Budget", ReportingCategory = 1L }) { ReplacedName = "Gone" });

            new ReportController().ImportReports(export);

            Assert.Equal("Budget", db.Rows("_as_RPM_ReportModel").Single()["Name"]);
        }

        [Fact]
        public void HomeDashboard_SetWithoutCategory_IsReadBackWithoutCategory()
        {
            var controller = new ReportDashboardController();

            // No category is passed, and the read-back below also uses none.
            controller.SetHomeDashboard("Overview");

            Assert.Contains("Overview", Body(controller.GetHomeDashboard()));
        }

        [Fact]
        public void FilterUpdate_KeepsALookupTheFilterDoesNotUse()
        {
            var datasourceId = db.Add("_as_RPM_Datasource", new { Name = "Ledger", ReportingCategory = 1L });
            var lookupId = db.Add("_as_RPM_ReportLookup", new { Query = "SELECT 1" });

            // A Lookup ID is set on a Text-typed filter; the lookup row is expected to remain
            // while the stored filter's Lookup becomes 0.
            new ReportFilterController().Update(new ReportFilter(db.Core) { Datasource = datasourceId, FieldName = "##Year##", Lookup = lookupId, Type = ReportParameterTypes.Text });

            Assert.Single(db.Rows("_as_RPM_ReportLookup"));
            // Convert.ToInt64 accepts the stored Lookup whether it is held as int or long.
            Assert.Equal(0L, Convert.ToInt64(db.Rows("_as_RPM_ReportFilters").Single()["Lookup"]));
        }
    }
}
