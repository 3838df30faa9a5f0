/*
 * Runs DiagnosticsService against the fake database and checks the statements it records. In the
 * main theory, the batch SELECT returns one overdue batch and one batch due tomorrow. The
 * diagnostic SELECT returns one query diagnostic, but only when batch ID 1 is among its
 * parameters. The test then looks for the diagnostic's own query, one log INSERT and one batch
 * UPDATE with the next run date. Two more tests cover an overdue batch that has no diagnostics,
 * and the reading of log errors by log ID.
 */
using System;
using System.Linq;
using Diagnostics.BLL.Services;
using Program.Tests.Evoflow;
using Xunit;

namespace Program.Tests.Diagnostics
{
    [Collection(FakeDatabase.Collection)]
    public class DiagnosticsServiceTests
    {
        [Theory]
        [InlineData(0L)]    // unscheduled: never due again
        [InlineData(60L)]   // every hour: due an hour after this run
        public void DueBatchRunsItsQueryDiagnosticsAndIsRescheduled(long scheduleMinutes)
        {
            var fake = FakeDatabase.Install();
            // The schedule is stored as ticks. For example, 60 minutes is 36,000,000,000 ticks,
            // and 0 minutes stays 0.
            var schedule = TimeSpan.FromMinutes(scheduleMinutes).Ticks;
            fake.Tables = (query, values) =>
            {
                // The closing bracket tells the table names apart: "_Diagnostic]" does not occur
                // in "_DiagnosticBatch]" or "_DiagnosticLog]".
                if (query.TrimStart().StartsWith("SELECT") && query.Contains("_DiagnosticBatch]"))
                    return FakeDatabase.Table(new[] { "ID", "Name", "EmailAddresses", "NextRunDate", "Schedule", "NotificationType" },
                        new object[] { 1L, "Nightly", "", DateTime.Now.AddMinutes(-1), schedule, 1 },
                        new object[] { 2L, "Later", "", DateTime.Now.AddDays(1), schedule, 1 });
                // Only the diagnostic lookup for batch 1 gets a row. Any other lookup gets an
                // empty table.
                if (query.TrimStart().StartsWith("SELECT") && query.Contains("_Diagnostic]") && values.Values.Contains(1L))
                    return FakeDatabase.Table(new[] { "ID", "Name", "DiagnosticType", "Query", "DiagnosticBatchId", "EmailAddresses", "NotificationType" },
                        new object[] { 5L, "Open items", 1, "SELECT Probe", 1L, "", 1 });
                return null;
            };

            new DiagnosticsService(fake.Core).HandleDueDiagnosticBatches();

            // FakeDatabase answers "SELECT Probe" with an empty table, which is where the expected
            // count of 0 errors comes from.
            Assert.Contains(fake.Executed, e => e.Key == "SELECT Probe");
            var log = Assert.Single(fake.Executed, e => e.Key.TrimStart().StartsWith("INSERT") && e.Key.Contains("_DiagnosticLog]")).Value;
            Assert.Equal("Diagnostic ran with 0 errors.", log["@Message"]);
            Assert.Equal((int)global::Lordenix.Severity.Note, Convert.ToInt32(log["@Severity"]));
            Assert.Equal(5L, log["@DiagnosticId"]);
            var batch = Assert.Single(fake.Executed, e => e.Key.TrimStart().StartsWith("UPDATE") && e.Key.Contains("_DiagnosticBatch]")).Value;
            var nextRun = (DateTime)batch["@NextRunDate"];
            // A schedule of 0 pushes the next run to DateTime.MaxValue. Sixty minutes puts it
            // about an hour ahead, with one minute of slack each way.
            if (scheduleMinutes == 0)
                Assert.Equal(DateTime.MaxValue.Date, nextRun.Date);
            else
                Assert.InRange(nextRun, DateTime.Now.AddMinutes(59), DateTime.Now.AddMinutes(61));
            // The batch that is not due yet is left alone.
            Assert.DoesNotContain(fake.Executed, e => e.Key.Contains("_Diagnostic]") && e.Value.Values.Contains(2L));
        }

        [Fact]
        public void DueBatchWithoutMailAddressesIsNotLoggedAsFailed()
        {
            var fake = FakeDatabase.Install();
            // This batch has no diagnostics, because every other query gets an empty table.
            fake.Tables = (query, values) => query.TrimStart().StartsWith("SELECT") && query.Contains("_DiagnosticBatch]")
                ? FakeDatabase.Table(new[] { "ID", "Name", "EmailAddresses", "NextRunDate", "Schedule", "NotificationType" },
                    new object[] { 1L, "Nightly", "", DateTime.Now.AddMinutes(-1), 0L, 0 })
                : null;

            new DiagnosticsService(fake.Core).HandleDueDiagnosticBatches();

            Assert.DoesNotContain(fake.Executed, e => e.Key.TrimStart().StartsWith("INSERT") && e.Key.Contains("_DiagnosticLog]"));
        }

        [Fact]
        public void LogErrorsAreReadFromTheLogErrorTable()
        {
            var fake = FakeDatabase.Install();
            // Severity 1 in the row is expected to read as Severity.Error.
            fake.Tables = (query, values) => query.Contains("_DiagnosticLogError]")
                ? FakeDatabase.Table(new[] { "ID", "Severity", "Message", "PayLoad", "DiagnosticLogId" }, new object[] { 3L, 1, "Unbalanced", "", 9L })
                : null;

            var error = Assert.Single(new DiagnosticsService(fake.Core).GetDiagnosticLogErrorsForLog(9));

            Assert.Equal("Unbalanced", error.Message);
            Assert.Equal(global::Lordenix.Severity.Error, error.Severity);
            // The log ID is passed as the long parameter value 9, not as the int argument.
            Assert.Contains(9L, fake.Executed.Single(e => e.Key.Contains("_DiagnosticLogError]")).Value.Values);
        }
    }
}
