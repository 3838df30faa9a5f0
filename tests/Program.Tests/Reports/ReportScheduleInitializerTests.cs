/*
 * Checks that the schedule initializer reads report tasks from the in-memory database and keeps
 * only those whose cron expression has text, each with its own cron. One test seeds three tasks
 * and expects a single scheduled entry.
 */
using System.Linq;
using ReportModule.BLL.Services;
using Xunit;

namespace Program.Tests.Reports
{
    /// <summary>
    /// The rule that picks the report tasks given a recurring job, and the cron each job runs on.
    /// </summary>
    [Collection("Reports")]
    public class ReportScheduleInitializerTests
    {
        [Fact]
        public void OnlyTasksWithACronExpressionAreScheduledWithTheirOwnCron()
        {
            var db = new InMemoryDatabase();
            // Only this row has a non-blank cron. The whitespace-only row and the null row must
            // both be skipped, so exactly one task comes back.
            var daily = db.Add("_as_RPM_ReportTask", new { Name = "Daily", CronExpression = "0 6 * * *", Report = 1L, ReportLayout = 1L });
            db.Add("_as_RPM_ReportTask", new { Name = "Blank", CronExpression = " ", Report = 1L, ReportLayout = 1L });
            db.Add("_as_RPM_ReportTask", new { Name = "Unscheduled", CronExpression = (string)null, Report = 1L, ReportLayout = 1L });

            var scheduled = new ReportScheduleInitializer().GetScheduledTasks(db.Core).ToList();

            var task = Assert.Single(scheduled);
            Assert.Equal(daily, task.ID);
            Assert.Equal("0 6 * * *", task.CronExpression);
        }
    }
}
