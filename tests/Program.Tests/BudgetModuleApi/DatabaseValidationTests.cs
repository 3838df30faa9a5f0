/*
 * Drives the budget module's database validation against the fake database, with the version in
 * the update manager's settings against the one the program asks for. The first test goes through
 * the controller. It needs HttpContext.Current to carry the fake core, and it changes the stored
 * version between two calls. The second test calls the helper directly and makes the first run of
 * the validation procedure throw. After each test, Dispose clears the static request context, so
 * no later test in the collection sees this test's core.
 */
using System;
using System.IO;
using System.Web;
using BudgetModule.Controllers;
using Program.Tests.Evoflow;
using Xunit;

namespace Program.Tests.BudgetModuleApi
{
    /// <summary>
    /// Database validation through the budget module's controller: the version stored in the
    /// update manager's settings is compared with the one the program asks for, on the fake database.
    /// </summary>
    [Collection(FakeDatabase.Collection)]
    public class DatabaseValidationTests : IDisposable
    {
        public void Dispose()
        {
            HttpContext.Current = null;
        }

        [Fact]
        public void CheckDatabaseIsUpToDate_OnlyAnOutdatedDatabaseGetsTheValidationFindings()
        {
            var fake = FakeDatabase.Install();
            var storedVersion = "25";
            // The lambda captures storedVersion, so assigning it later changes the settings answer
            // without installing a new fake. Any other query gets null, which FakeDatabase turns
            // into an empty table.
            fake.Tables = (q, v) =>
                q == "select * from _as_USM_UpdateManagerSettings" ? FakeDatabase.Table(new[] { "Name", "Value" }, new object[] { "DatabaseVersion", storedVersion }) :
                q == "EXEC _as_DORDERA_ValidateDatabase6_2" ? FakeDatabase.Table(new[] { "Problem" }, new object[] { "Missing column" }) : null;
            // The request context has to exist before its Items can hold the core under the key
            // the controller reads.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/api/databasevalidation", ""), new HttpResponse(TextWriter.Null));
            HttpContext.Current.Items["LordenixCore"] = fake.Core;

            // The stored version 25 equals the requested 25, so no findings are expected.
            var upToDate = new DatabaseValidationController().CheckDatabaseIsUpToDate(25).Content.ReadAsStringAsync().Result;
            // A stored 24 against a requested 25 is outdated. The procedure's row then comes back
            // serialized, with the column name in camel case.
            storedVersion = "24";
            var outdated = new DatabaseValidationController().CheckDatabaseIsUpToDate(25).Content.ReadAsStringAsync().Result;

            Assert.Equal("[]", upToDate);
            Assert.Equal("[{\"problem\":\"Missing column\"}]", outdated);
        }

        [Fact]
        public void CheckDatabaseIsUpToDate_AFailedValidationRunIsNotReusedByTheNextCall()
        {
            var fake = FakeDatabase.Install();
            var runs = 0;
            fake.Tables = (q, v) =>
                q == "select * from _as_USM_UpdateManagerSettings" ? FakeDatabase.Table(new[] { "Name", "Value" }, new object[] { "DatabaseVersion", "24" }) :
                q == "EXEC _as_DORDERA_ValidateDatabase6_2" && ++runs == 1 ? throw new InvalidOperationException("Connection lost") :
                q == "EXEC _as_DORDERA_ValidateDatabase6_2" ? FakeDatabase.Table(new[] { "Problem" }, new object[] { "Missing column" }) : null;
            var helper = new global::BudgetModule.BLL.Helpers.DatabaseValidationHelper(fake.Core);

            Assert.ThrowsAny<Exception>(() => helper.CheckDatabaseIsUpToDate(25));
            // The same helper instance must run the procedure again rather than keep the failed
            // first run.
            Assert.Equal("Missing column", helper.CheckDatabaseIsUpToDate(25).Rows[0]["Problem"]);
        }
    }
}
