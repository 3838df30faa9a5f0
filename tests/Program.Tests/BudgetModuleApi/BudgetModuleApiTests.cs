/*
 * Runs the budget module's jobs through its MEF module and Web API controllers against
 * InMemoryDatabase. These include update scripts, stored procedures, budgeting workflows,
 * delegations, permissions, import, PMS and asset verification. The constructor points
 * ModelCoreProviderHelper.CoreFetcher at the database's core, signs in a mocked user 7 and puts
 * that core on a bare HttpContext, so controllers built without arguments find it. Dispose clears
 * only the request. The "Reports" collection keeps these tests from running in parallel with the
 * others in that collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Models.AssetVerification;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Models.PMS;
using BudgetModule.Controllers;
using BudgetModule.Controllers.AssetVerification;
using BudgetModule.Controllers.Budgeting;
using BudgetModule.Controllers.Pms;
using BudgetModule.Helpers;
using BudgetModule.MEF.UpdateScripts;
using BudgetModule.MEF.UpdateScripts.Version_1._09._10;
using DORDERA.MEF.UpdateScripts.Version_62;
using ElriDex.Enums;
using ElriDex.MEF;
using Lordenix.Helpers;
using Lordenix.Security.UserManagement;
using Moq;
using Program.Tests.Reports;
using Xunit;

namespace Program.Tests.BudgetModuleApi
{
    /// <summary>
    /// The budget module's jobs through its MEF module and Web API controllers, on the in-memory
    /// database.
    /// </summary>
    [Collection("Reports")]
    public class BudgetModuleApiTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with an empty database.
        /// </summary>
        private readonly InMemoryDatabase db = new InMemoryDatabase();

        public BudgetModuleApiTests()
        {
            ModelCoreProviderHelper.CoreFetcher = () => db.Core;
            var user = new Mock<IUser>();
            user.Setup(u => u.ID).Returns(7);
            user.Setup(u => u.DisplayName).Returns("Auditor");
            db.Core.CurrentUser = user.Object;
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/api/", ""), new HttpResponse(TextWriter.Null));
            // The core is stored under the key "LordenixCore", which is where controllers read it
            // from during the request.
            HttpContext.Current.Items["LordenixCore"] = db.Core;
        }

        public void Dispose()
        {
            HttpContext.Current = null;
        }

        private static string Body(System.Net.Http.HttpResponseMessage response)
        {
            return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Adds TorviVan.dll once; nothing here removes it, so it stays in AdditionalProjects after
        /// the test.
        /// </summary>
        private static void ComposeWithTorviVan()
        {
            if (!CompositionHelper.AdditionalProjects.Contains("TorviVan.dll"))
                CompositionHelper.AdditionalProjects.Add("TorviVan.dll");
        }

        [Fact]
        public void Start_ModuleIsExportedAndHandsOverEveryUpdateVersionOnce()
        {
            // Composes only the budget module's assembly. Single() requires exactly one MefModule
            // export, and that export must report the BudgetModule type.
            using (var container = new CompositionContainer(new AssemblyCatalog(typeof(global::BudgetModule.MEF.MefModule).Assembly)))
            {
                var module = container.GetExportedValues<IMefModule>().OfType<global::BudgetModule.MEF.MefModule>().Single();
                Assert.Equal(Module.BudgetModule, module.ModuleType);
            }

            var versions = UpdateScriptHelper.GetUpdateScripts().Select(v => v.DatabaseVersion).ToList();
            // Equal counts before and after Distinct mean that no update version is handed over
            // twice.
            Assert.Equal(versions.Count, versions.Distinct().Count());
            Assert.Equal(63, versions.Max());
        }

        [Fact]
        public void Start_UpdateVersionsRunEveryBatchOfAScriptOnItsOwn()
        {
            // Each batch that the scripts send is kept in db.RawQueries, with its text as the key.
            new UpdateVersionV10910().RunUpdateScripts();
            new UpdateVersion62().RunUpdateScripts();

            var batches = db.RawQueries.Select(q => q.Key).ToList();
            Assert.Contains(batches, b => b.Contains("CREATE PROCEDURE [dbo]._as_DORDERA_ValidateDatabase6_2"));
            Assert.Contains(batches, b => b.Contains("CREATE PROCEDURE [dbo]._as_sp_PushBudgetsToSage"));
            // No recorded batch may contain a line that is just GO, which shows the scripts were
            // split at their GO separators.
            Assert.DoesNotContain(batches, b => Regex.IsMatch(b, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase));
        }

        [Fact]
        public void Start_UpdateVersionSendsNoNonBreakingSpaceToTheServer()
        {
            new global::BudgetModule.MEF.UpdateScripts.Version_2._1._1._17.UpdateVersion21117().RunUpdateScripts();

            // Every batch of this version must be free of the non-breaking space character U+00A0.
            Assert.DoesNotContain(db.RawQueries, q => q.Key.Contains("\u00A0"));
        }

        [Fact]
        public void StoredProcedures_HandsEveryRoutineWithItsCreationText()
        {
            Dictionary<string, string> routines = null;
            // Captures the routine dictionary instead of creating anything.
            db.Mock.Setup(d => d.CheckandCreateDatabaseFunctions(It.IsAny<Dictionary<string, string>>()))
                .Callback((Dictionary<string, string> r) => routines = r);

            new global::BudgetModule.StoredProcedures(db.Core).CreateStoredProcedures();

            // Each text must create the routine named by its key, optionally prefixed by [dbo].
            // and an opening bracket, as in "CREATE PROCEDURE [dbo]._as_sp_PushBudgetsToSage".
            Assert.All(routines, r => Assert.Matches(@"(?i)CREATE\s+(PROCEDURE|FUNCTION)\s+(\[dbo\]\.)?\[?" + Regex.Escape(r.Key), r.Value));
            Assert.Contains("_as_sp_PushBudgetsToSage", routines.Keys);
        }

        [Fact]
        public void Budgeting_BudgetTypesAreListed()
        {
            db.Add(new BudgetType(db.Core).TableName, new { Name = "Original Budget", Code = "OB" });

            var body = Body(new BudgetTypeController().Get());

            Assert.Contains("Original Budget", body);
        }

        [Fact]
        public void Budgeting_AStartedBudgetFlowPutsTheBudgetYearInApproval()
        {
            var table = new BudgetYear(db.Core).TableName;
            // The budget year starts as a draft with no workflow; Add returns the new row's id.
            var id = db.Add(table, new { WorkflowStatus = (long)WorkflowStatus.Draft, WorkflowId = 0L });

            // The budget year's audit copy runs plain queries that the in-memory database does not keep.
            db.Mock.Setup(d => d.Run(It.Is<global::Lordenix.Data.Databases.ConstructedQuery>(q => q.GetType().Name != "TableQuery")));
            // The flow is handled with no current request.
            HttpContext.Current = null;
            ComposeWithTorviVan();
            // CategoryID 2 with the budget year's id must move that row to Pending and record
            // workflow 9.
            new WorkflowHelper(db.Core).HandleStartFlow(new global::Evoflow.FlowStatus(db.Core) { CategoryID = 2, ObjectID = (int)id, WorkflowId = 9 });

            var row = db.Rows(table).Single();
            Assert.Equal((long)WorkflowStatus.Pending, Convert.ToInt64(row["WorkflowStatus"]));
            Assert.Equal(9L, Convert.ToInt64(row["WorkflowId"]));
        }

        [Fact]
        public void Budgeting_AReopenedAccountsFlowPutsTheSdbipBackInApproval()
        {
            var table = new Sdbip(db.Core).TableName;
            var id = db.Add(table, new { WorkflowStatus = (long)WorkflowStatus.Approved, WorkflowId = 9L });
            db.Mock.Setup(d => d.Run(It.Is<global::Lordenix.Data.Databases.ConstructedQuery>(q => q.GetType().Name != "TableQuery")));
            HttpContext.Current = null;
            ComposeWithTorviVan();

            // HandleReopened is not public, so reflection calls it with category 1 and the SDBIP's
            // id.
            typeof(WorkflowHelper).GetMethod("HandleReopened", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(new WorkflowHelper(db.Core), new object[] { new global::Evoflow.FlowStatus(db.Core) { CategoryID = 1, ObjectID = (int)id } });

            // An approved SDBIP that is reopened goes back to Pending.
            Assert.Equal((long)WorkflowStatus.Pending, Convert.ToInt64(db.Rows(table).Single()["WorkflowStatus"]));
        }

        [Fact]
        public void Budgeting_AccountSeparatorDefaultsToSlashWhenNoEntityRowIsStored()
        {
            // With no entity row stored, the separator falls back to "/".
            var body = Body(new MscoaSettingsController().GetAccountCharSeparator());

            Assert.Contains("/", body);
        }

        [Fact]
        public void Delegation_AssignTypeOfSomeoneElsesDelegationIsNotChanged()
        {
            ComposeWithTorviVan();
            var table = new Delegation(db.Core).TableName;
            // The delegation runs from user 1 to user 2, so the signed-in user 7 is party to
            // neither.
            var id = db.Add(table, new { DelegatorUserId = 1L, DelegateeUserId = 2L, Active = true, AssignType = (long)Enums.DelegationAssignType.All });

            // Changing someone else's delegation throws, and the stored AssignType stays All.
            Assert.Throws<global::ElriDex.Models.Exceptions.ValidationException>(() => new DelegationController().ChangeAssignType(id, (long)Enums.DelegationAssignType.KpiRating));

            Assert.Equal((long)Enums.DelegationAssignType.All, Convert.ToInt64(db.Rows(table).Single()["AssignType"]));
        }

        [Fact]
        public void Delegation_AUserCannotTakeOverAnotherUsersRightsAsDelegatee()
        {
            ComposeWithTorviVan();
            // User 7 would receive user 1's rights as delegatee; the post is refused and no row is
            // stored.
            var delegation = new Delegation(db.Core) { DelegatorUserId = 1, DelegateeUserId = 7, Active = true, AssignType = Enums.DelegationAssignType.All };

            Assert.Throws<global::ElriDex.Models.Exceptions.ValidationException>(() => new DelegationController().Post(delegation));

            Assert.Empty(db.Rows(new Delegation(db.Core).TableName));
        }

        [Fact]
        public void Pms_ThePeriodDeleteRightCanBeGranted()
        {
            // The delete key is parsed as a Guid and must be one of the keys the module's
            // permissions declare.
            var key = System.Guid.Parse(new PmsPeriodController().DeleteAuthorizationKey);

            Assert.True(new global::BudgetModule.MEF.Permissions().PermissionKeyExists(key));
        }

        [Fact]
        public void Budgeting_TheAccountTypeVirementAllowedRightsCanBeGranted()
        {
            var controller = new AccountTypeVirementAllowedController();
            var permissions = new global::BudgetModule.MEF.Permissions();

            // All four keys of the controller (Get, Get by id, Post and Delete) must be declared
            // permissions.
            Assert.All(new[] { controller.GetAuthorizationKey, controller.GetIdAuthorizationKey, controller.PostAuthorizationKey, controller.DeleteAuthorizationKey },
                key => Assert.True(permissions.PermissionKeyExists(System.Guid.Parse(key))));
        }

        [Fact]
        public void Import_BudgetWithoutAFileIsRefused()
        {
            // The request in HttpContext carries no file, so the import answers BadRequest.
            var response = new ImportController().Budget();

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        }

        [Fact]
        public void Pms_KpiClassificationsAreListed()
        {
            db.Add(new KpiClassification(db.Core).TableName, new { Name = "Strategic" });

            var body = Body(new KpiClassificationController().Get());

            Assert.Contains("Strategic", body);
        }

        [Theory]
        [InlineData(Enums.VerificationRunStatus.FullyCompleted, true)]
        [InlineData(Enums.VerificationRunStatus.ManuallyCompleted, true)]
        [InlineData(Enums.VerificationRunStatus.InProgress, false)]
        public void AssetVerification_OnlyACompletedRunKeepsACompletionDate(Enums.VerificationRunStatus status, bool dated)
        {
            // The run is posted without a completion date. Fully or manually completed runs must
            // get a DateTime, and an in-progress run must not.
            new VerificationRunController().Post(new VerificationRun { Name = "Run", Status = status, CompletedDate = null });

            var row = db.Rows(new VerificationRun().TableName).Single();
            Assert.Equal(dated, row["CompletedDate"] is DateTime);
            // CreatedByUserId is taken from the signed-in user, 7.
            Assert.Equal(7L, Convert.ToInt64(row["CreatedByUserId"]));
        }

        [Fact]
        public void ValidationRules_PutSwitchesAStoredRuleOff()
        {
            var table = new ValidationRule(db.Core).TableName;
            var id = db.Add(table, new { Rule = 1L, Description = "Account names are required", Enabled = true });

            // The body carries the same id as the address, and Enabled is switched from true to
            // false.
            new ValidationRuleController().Put(id, new ValidationRule(db.Core) { ID = id, Rule = (Enums.ValidationRule)1, Description = "Account names are required", Enabled = false });

            Assert.False(Convert.ToBoolean(db.Rows(table).Single()["Enabled"]));
        }

        [Fact]
        public void ValidationRules_PutSavesTheRuleItsAddressNamesWhenTheBodyCarriesNoId()
        {
            var table = new ValidationRule(db.Core).TableName;
            var id = db.Add(table, new { Rule = 1L, Description = "Account names are required", Enabled = true });

            // The body has no ID, so the rule to update must come from the id in the address; the
            // single stored row is switched off rather than a second row being added.
            new ValidationRuleController().Put(id, new ValidationRule(db.Core) { Rule = (Enums.ValidationRule)1, Description = "Account names are required", Enabled = false });

            Assert.False(Convert.ToBoolean(db.Rows(table).Single()["Enabled"]));
        }
    }
}
