/*
 * Exercises four admin jobs through the program's controllers and services: password change,
 * module settings, deleting asset verification records, and audit logs with employees. Tests use
 * either FakeDatabase, scripted by query text, or InMemoryDatabase, which keeps rows. They share
 * static state: HttpContext.Current, ModelCoreProviderHelper.CoreFetcher and
 * CompositionHelper.AdditionalProjects. Dispose clears the request and removes only the catalog
 * entries that this test added. Several tests call Catalog before anything composes MEF parts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Services;
using BudgetModule.BLL.Services.AssetVerification;
using BudgetModule.BLL.Services.AuditLogs;
using BudgetModule.BLL.Structs;
using BudgetModule.Controllers;
using DORDERA.Controllers;
using DORDERA.Controllers.AuditLogs;
using ElriDex.Enums;
using ElriDex.MEF.Models;
using ElriDex.Services;
using Lordenix;
using Lordenix.Helpers;
using Lordenix.Security.UserManagement;
using Moq;
using Program.Tests.Evoflow;
using Program.Tests.Reports;
using TorviVan.Api;
using Xunit;

namespace Program.Tests.BudgetModuleApi
{
    /// <summary>
    /// The password controller on the signed-in request's core. Handed in here, not through
    /// HttpContext: under Mono, reading appSettings (as the mail service does) while a bare test
    /// HttpContext is set fails in the web configuration host.
    /// </summary>
    public class SignedInPasswordResetController : PasswordResetController
    {
        /// <summary>
        /// The core handed in by the test, returned wherever the base controller reads Core.
        /// </summary>
        private readonly LordenixCore core;
        public SignedInPasswordResetController(LordenixCore core) { this.core = core; }
        protected override LordenixCore Core => core;
    }

    /// <summary>
    /// Jobs 2 (password change), 4 (module settings), 15 (asset verification, deleting) and 16
    /// (audit logs, employees) through the program's controllers and services, answered from a
    /// fake database.
    /// </summary>
    [Collection(FakeDatabase.Collection)]
    public class AdminJobsTests : IDisposable
    {
        /// <summary>
        /// Records only the entries this instance put into AdditionalProjects, so Dispose leaves
        /// entries that were there before untouched.
        /// </summary>
        private readonly List<string> addedProjects = new List<string>();

        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so this cleanup
        /// runs after every test.
        /// </summary>
        public void Dispose()
        {
            HttpContext.Current = null;
            foreach (var project in addedProjects)
                CompositionHelper.AdditionalProjects.Remove(project);
        }

        /// <summary>Puts an assembly into the catalog that CompositionHelper.MefCompose builds, for this test only.</summary>
        private void Catalog(string file)
        {
            // An entry that is already present is not recorded, so Dispose will not remove
            // something this test did not add.
            if (CompositionHelper.AdditionalProjects.Contains(file)) return;
            CompositionHelper.AdditionalProjects.Add(file);
            addedProjects.Add(file);
        }

        private static void SignInAsUser7(LordenixCore core)
        {
            var user = new Mock<IUser>();
            // The signed-in user's ID is 7, which the password, audit and employee checks below
            // match against.
            user.Setup(u => u.ID).Returns(7);
            core.CurrentUser = user.Object;
        }

        /// <summary>
        /// The core the controllers take from the request, signed in as user 7. The request is set
        /// after the core is made: Mono's configuration reads web settings while a request is set.
        /// </summary>
        private static void SignIn(LordenixCore core)
        {
            SignInAsUser7(core);
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/api/", ""), new HttpResponse(TextWriter.Null));
            HttpContext.Current.Items["LordenixCore"] = core;
        }

        /// <summary>
        /// Blocks on the content read; the responses here are built in memory.
        /// </summary>
        private static string Body(HttpResponseMessage response) => response.Content.ReadAsStringAsync().Result;

        /// <summary>
        /// Recognises the old-password check by its WHERE clause text.
        /// </summary>
        private static bool IsPasswordCheck(string query) => query.Contains("Password = @oldPassword");

        // Job 2: sign-in, password change.
        [Fact]
        public void PasswordReset_ChangeWithTheRightOldPasswordStoresTheNewHash()
        {
            var fake = FakeDatabase.Install();
            SignInAsUser7(fake.Core);
            Catalog("TorviVan.dll");
            object stored = null;
            // UM_User holds user 7's stored text; the old password passes only when its text matches.
            fake.Scalars = (q, v) => IsPasswordCheck(q) && (stored == null || Equals(v["@oldPassword"], stored)) && Convert.ToInt64(v["@userId"]) == 7 ? 1 : null;
            var controller = new SignedInPasswordResetController(fake.Core);
            // The first change from "first" to "old" puts a stored value in place for the real
            // test.
            controller.ChangePassword(new ChangePasswordModel { oldPassword = "first", newPassword = "old" });
            // The @password of the latest UPDATE is what was stored for "old".
            stored = fake.Executed.Last(e => e.Key.Contains("UPDATE UM_User")).Value["@password"];

            var response = controller.ChangePassword(new ChangePasswordModel { oldPassword = "old", newPassword = "new" });

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var update = fake.Executed.Last(e => e.Key.Contains("UPDATE UM_User"));
            Assert.NotEqual("new", update.Value["@password"]);
            // The new value must be neither the plain text "new" nor the previous stored value, so
            // it is transformed and differs per password.
            Assert.NotEqual(stored, update.Value["@password"]);
            Assert.Equal(7L, Convert.ToInt64(update.Value["@userId"]));
        }

        [Fact]
        public void PasswordReset_AWrongOldPasswordIsRefusedAndNothingIsStored()
        {
            var fake = FakeDatabase.Install();
            Catalog("TorviVan.dll");
            // The check always returns 0 matching rows, so every old password is wrong.
            fake.Scalars = (q, v) => IsPasswordCheck(q) ? 0 : null;

            var result = new PasswordResetService(fake.Core).ChangePassword(7, new ChangePasswordModel { oldPassword = "wrong", newPassword = "new" });

            Assert.False(result.Valid);
            Assert.DoesNotContain(fake.Executed, e => e.Key.Contains("UPDATE"));
        }

        // Job 4: module settings.
        [Fact]
        public void ModuleSettings_APostedSettingIsReadBack()
        {
            var db = new InMemoryDatabase();
            // Controllers built without a core get theirs from this static fetcher.
            ModelCoreProviderHelper.CoreFetcher = () => db.Core;
            SignIn(db.Core);

            new ModuleSettingController().Post(new ModuleSetting(db.Core) { Module = Module.UserModule, Name = "Theme", Value = "Dark" });
            // The in-memory database hands rows back as typed columns; an unset column is kept as null.
            foreach (var row in db.Rows(new ModuleSetting(db.Core).TableName))
                foreach (var column in row.Keys.Where(k => row[k] is DBNull).ToList()) row[column] = null;
            // The setting's value comes back JSON-encoded as a string, hence the escaped quotes.
            var body = Body(new ModuleSettingController().Get(Module.UserModule, "Theme"));

            Assert.Equal("\"Dark\"", body);
        }

        [Theory]
        [InlineData(Module.UserModule, "Dark")]
        [InlineData(Module.CategoryModule, "")]
        public void ModuleSettings_ASettingIsReadBackOnlyForItsModule(Module asked, string expected)
        {
            var db = new InMemoryDatabase();
            ModelCoreProviderHelper.CoreFetcher = () => db.Core;
            // Module is stored as a long, matching the typed column that the service filters on.
            db.Add(new ModuleSetting(db.Core).TableName, new { Module = (long)Module.UserModule, Name = "Theme", Value = "Dark" });

            // The row belongs to UserModule, so asking under CategoryModule finds nothing and
            // returns "" rather than null.
            Assert.Equal(expected, new ModuleSettingService(db.Core).GetModuleSetting(asked, "Theme"));
        }

        [Fact]
        public void ModuleSettings_SettingAStoredSettingAgainChangesItsValueInPlace()
        {
            var db = new InMemoryDatabase();
            ModelCoreProviderHelper.CoreFetcher = () => db.Core;
            // Hands the three-argument CreateUpdateQuery on to the four-argument overload with a
            // null first argument.
            db.Mock.Setup(d => d.CreateUpdateQuery(It.IsAny<string>(), It.IsAny<Dictionary<string, object>>(), It.IsAny<Dictionary<string, object>>()))
                .Returns((string t, Dictionary<string, object> c, Dictionary<string, object> w) => db.Mock.Object.CreateUpdateQuery(null, t, c, w));
            var table = new ModuleSetting(db.Core).TableName;
            db.Add(table, new { Module = (long)Module.UserModule, Name = "Theme", Value = "Dark" });
            db.Add(table, new { Module = (long)Module.CategoryModule, Name = "Theme", Value = "Blue" });

            // Two rows share the name "Theme" but differ by module; only the UserModule row may
            // change.
            new ModuleSettingService(db.Core).SetModuleSetting(Module.UserModule, "Theme", "Light");

            var values = db.Rows(table).Select(r => Convert.ToInt64(r["Module"]) + "=" + r["Value"]).OrderBy(s => s);
            // Comparing exactly two values also shows that no third row was inserted: UserModule
            // becomes Light and CategoryModule keeps Blue.
            Assert.Equal(new[] { (long)Module.UserModule + "=Light", (long)Module.CategoryModule + "=Blue" }.OrderBy(s => s), values);
        }

        // Job 15: asset verification, deleting.
        [Fact]
        public void AssetVerification_DeletingAnIdThatMatchesNoRecordIsReportedAsNotFound()
        {
            var fake = FakeDatabase.Install();

            // Id 42 is never scripted, so both lookups find nothing.
            var run = new VerificationRunService().Delete(42);
            var state = new AssetStateService().Delete(42);

            Assert.False(run.Valid);
            Assert.IsType<BudgetModuleNotFoundException>(run.Exception);
            Assert.False(state.Valid);
            Assert.IsType<BudgetModuleNotFoundException>(state.Exception);
            // A record that was not found must not lead to any DELETE.
            Assert.DoesNotContain(fake.Executed, e => e.Key.TrimStart().StartsWith("DELETE", StringComparison.OrdinalIgnoreCase));
        }

        // Job 16: audit logs.
        private static DataTable AuditRows(int count)
        {
            // Two versions of audit record 3: AuditID 12 (Roads) is the newer and AuditID 11
            // (Streets) the one before it.
            var rows = new[]
            {
                new object[] { 3L, "Roads", 12L, new DateTime(2026, 3, 2), "clerk" },
                new object[] { 3L, "Streets", 11L, new DateTime(2026, 3, 1), "clerk" },
            };
            // Take(count) yields no rows, only the audited version, or both versions.
            return FakeDatabase.Table(new[] { "ID", "Name", "AuditID", "AuditChangedDate", "username" }, rows.Take(count).ToArray());
        }

        [Fact]
        public void AuditLogs_DetailsListEachFieldWithItsOldAndNewValue()
        {
            var fake = FakeDatabase.Install();
            SignIn(fake.Core);
            // Rows come back only for the bracketed audit table and @auditId 12.
            fake.Tables = (q, v) => q.Contains("[_as_DORDERAAccount_Audit]") && Convert.ToInt64(v["@auditId"]) == 12 ? AuditRows(2) : null;

            var body = Body(new AuditLogController().GetAuditDetails(12, "_as_DORDERAAccount_Audit"));

            // Spaces are stripped so that the match does not depend on how the JSON is formatted.
            Assert.Contains("{\"oldValue\":\"Streets\",\"newValue\":\"Roads\",\"itemName\":\"Name\"}", body.Replace(" ", ""));
        }

        /// <summary>
        /// With no rows the lookup fails. With one row there is no earlier version, so the old
        /// value is null. With two rows the old value is "Streets".
        /// </summary>
        [Theory]
        [InlineData(0, false, null)]
        [InlineData(1, true, null)]
        [InlineData(2, true, "Streets")]
        public void AuditLogs_TheOldValueComesFromTheVersionBeforeTheAuditedOne(int rows, bool found, string oldName)
        {
            var fake = FakeDatabase.Install();
            // Every query gets the same rows, whatever its text.
            fake.Tables = (q, v) => AuditRows(rows);

            var result = new AuditLogService(fake.Core).GetAuditLogsDetails(12, "_as_DORDERAAccount_Audit");

            Assert.Equal(found, result.Valid);
            if (found)
            {
                var name = result.Data.Single(i => i.ItemName == "Name");
                Assert.Equal("Roads", name.NewValue);
                Assert.Equal(oldName, name.OldValue);
            }
        }

        [Fact]
        public void AuditLogs_ItemsQueryKeepsAHostileTableNameOneIdentifier()
        {
            var fake = FakeDatabase.Install();

            new AuditLogService(fake.Core).GetItems("x]; DROP TABLE UM_User--_Audit");

            // Single() requires that exactly one query ran.
            var sql = fake.Executed.Single().Key;
            // The closing bracket is doubled to "]]" so the whole name stays one bracketed
            // identifier. One FROM uses the name without its "_Audit" suffix, and the other uses
            // the full name.
            Assert.Contains("FROM [x]]; DROP TABLE UM_User--]", sql);
            Assert.Contains("FROM [x]]; DROP TABLE UM_User--_Audit]", sql);
        }

        // Job 16: employees.
        [Fact]
        public void Employees_APostedEmployeeIsStored()
        {
            var fake = FakeDatabase.Install();
            SignIn(fake.Core);
            Catalog("TorviVan.dll");

            var response = new EmployeeController().Post(new Employee(fake.Core) { FirstName = "Ann", LastName = "Lee", EmployeeNumber = "E1", EmployeeUserId = 7, ManagerId = 2 });

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var insert = fake.Executed.Single(e => e.Key.TrimStart().StartsWith("INSERT", StringComparison.OrdinalIgnoreCase));
            // The insert's parameters must include the posted employee number.
            Assert.Contains("E1", insert.Value.Values);
        }

        /// <summary>
        /// A count of 1 for the same number gives the "employee number" message; a count of 1 for
        /// the same user gives the "already been linked" message.
        /// </summary>
        [Theory]
        [InlineData(1, 0, "employee number")]
        [InlineData(0, 1, "already been linked")]
        public void Employees_ADuplicateNumberOrAnAlreadyLinkedUserIsRefused(int sameNumber, int sameUser, string message)
        {
            var fake = FakeDatabase.Install();
            Catalog("TorviVan.dll");
            // Counts answer only for number "E1" and user 7; other scalars get null.
            fake.Scalars = (q, v) =>
                q.Contains("EmployeeNumber = @employeeNumber") && Equals(v["@employeeNumber"], "E1") ? sameNumber :
                q.Contains("EmployeeUserId = @UserId") && Convert.ToInt64(v["@UserId"]) == 7 ? sameUser : null;

            var result = new EmployeeService().Save(new Employee(fake.Core) { ID = 4, EmployeeNumber = "E1", EmployeeUserId = 7, ManagerId = 2 });

            Assert.False(result.Valid);
            // Exactly one validation error is expected, carrying the message for the case being
            // tested.
            Assert.Contains(message, ((global::ElriDex.Models.Exceptions.ValidationException)result.Exception).ErrorCollection.Errors.Single().Message);
            Assert.DoesNotContain(fake.Executed, e => e.Key.TrimStart().StartsWith("INSERT", StringComparison.OrdinalIgnoreCase) || e.Key.TrimStart().StartsWith("UPDATE", StringComparison.OrdinalIgnoreCase));
        }
    }
}
