/*
 * Sends scheduled PMS reminder emails for every database listed in the module's server table.
 * CheckScheduledItems builds a core for each listed connection string. SendEmails gates on two
 * settings and two schema versions, then CheckAndSendPmsEmails picks the periods whose reminder
 * day is today. It then collects, per responsible user, the departments still without a finished
 * batch for those periods and sends each user one email listing them. One MailService instance is
 * shared across all servers and recipients.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Models.PMS;
using BudgetModule.BLL.Services;
using BudgetModule.BLL.Structs.Email;

namespace DORDERA.Helpers
{
  public class ScheduleHelper
  {
    readonly MailService mailService;
    public ScheduleHelper()
    {
      mailService = new MailService();
    }

    public void CheckScheduledItems(string budgetModuleConnectionString, string appName)
    {
      string query = "select ConnectionString from _as_DORDERA_ServerInfo";
      // A core is built against the module database only to read the list of server connection
      // strings.
      DataTable table = BuildCore(budgetModuleConnectionString, appName).Database.FillTable(query);

      foreach (DataRow row in table.Rows)
      {
        // Each server is wrapped separately, so a bad connection string or failing query skips
        // that server and the rest still run.
        try
        {
          string connectionString = row.FieldOrDefault<string>("ConnectionString");
          var core = BuildCore(connectionString, appName);
          SendEmails(core);
        }
        catch (Exception)
        {
        }
      }
    }

    /// <summary>
    /// The database name comes from the connection string's InitialCatalog. A malformed string
    /// makes the builder throw; inside the loop this is swallowed, but for the module connection it
    /// reaches the caller.
    /// </summary>
    Lordenix.LordenixCore BuildCore(string connectionString, string appName
)
    {
      Lordenix.LordenixCore core = new Lordenix.LordenixCore(appName);
      SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);

      core.Database = new Lordenix.Data.Databases.MSSQL.SQLDatabaseObjectParallel(core, builder.InitialCatalog, builder.ConnectionString);
      return core;
    }

    void SendEmails(Lordenix.LordenixCore core)
    {
      // If the setting row is missing, COALESCE yields 'False', so notifications stay off by
      // default.
      var emailNotificationEnabled = core.Database.RunScalar<bool>("SELECT COALESCE((SELECT Value FROM _as_DORDERA_Settings WHERE Name = 'EmailNotificationEnabled'), 'False');");
      var minimumVersion = IsMinimumVersion(core, 57);
      var pmsEmailsEnabled = core.Database.RunScalar<bool>("SELECT COALESCE((SELECT Value FROM _as_DORDERA_Settings WHERE Name = 'PmsEmailNotificationsEnabled'), 'False');");
      var minimumVersionPms = IsMinimumVersion(core, 58);

      // Mail goes out only when both settings are on and the schema is at least version 58. The
      // version 57 check is then implied.
      if (emailNotificationEnabled == true && minimumVersion == true && pmsEmailsEnabled == true && minimumVersionPms == true) //Default for both are False
      {
        CheckAndSendPmsEmails(core);
      }
    }

    void CheckAndSendPmsEmails(Lordenix.LordenixCore core)
    {
      // SQL pre-filter: keeps periods where today is on or before the due date and on or after due
      // date minus MailDaysBeforeDueDate. Example: setting 10 and due day D keeps D-10 through D.
      // If the setting is missing, -(-1) moves the lower bound to D+1, so no period passes.
      string pmsPeriodsQuery = "SELECT * FROM _as_DORDERA_PmsPeriod WHERE CONVERT(date, SYSDATETIME()) <= CONVERT(date, DueDateDate)" +
                                " AND SYSDATETIME() >= CONVERT(date, DATEADD(DAY, -(SELECT COALESCE((SELECT Value FROM _as_DORDERA_Settings WHERE Name = 'MailDaysBeforeDueDate'), -1)), DueDateDate))";

      IEnumerable<PmsPeriod> periods = core.Database.FillTable(pmsPeriodsQuery).ToEnumerable<PmsPeriod>(core);                          
      // Unlike the SQL above, a missing setting here becomes 0.
      int DaysBefore = core.Database.RunScalar<int>("SELECT COALESCE((SELECT Value FROM _as_DORDERA_Settings WHERE Name = 'MailDaysBeforeDueDate'), 0)");
      int IntervalSize = core.Database.RunScalar<int>("SELECT COALESCE((SELECT Value FROM _as_DORDERA_Settings WHERE Name = 'MailInterval'), 0)");

      // The lazy Where runs again for both Any and the ID Select. Reminder days are D-DaysBefore,
      // then every IntervalSize days, strictly before D. Example: DaysBefore 10, IntervalSize 3
      // gives D-10, D-7, D-4 and D-1. With IntervalSize 0 or less, only D-10 is checked. With
      // DaysBefore 0 the loop never runs, so nothing matches.
      periods = periods.Where(period =>
      {
        DateTime minDate = period.DueDateDate.AddDays(-DaysBefore);
        DateTime maxDate = DateTime.Now;
        while (minDate < period.DueDateDate)
        {
          // Only year, month and day are compared, so the time of day of the run does not matter.
          // DateTime.Now is local machine time, while the SQL filter uses the database server's
          // clock.
          if (minDate.Year == maxDate.Year && minDate.Month == maxDate.Month && minDate.Day == maxDate.Day)
          {
            return true;
          }
          if (IntervalSize <= 0)
          {
            break;
          }
          minDate = minDate.AddDays(IntervalSize);
        }
        return false;
      });

      if (periods.Any()) //Only mail if an interval matches
      {
        // The period IDs are numeric and are joined with commas into the IN list of the query
        // below.
        string periodIds = periods.Select(period => period.ID.ToString()).Join(",");

        // Builds one row per department, responsible person and period. Departments that already
        // have a batch in WorkflowStatus 4 for a period are skipped for that period, as are rows
        // where the department or person id is 0.
        string query = $@"
SELECT u.ID as UserId, u.Username, u.Email, dep.Name as DepartmentName, per.Name as PeriodName, per.DueDateDate as PeriodDueDate FROM 
	(SELECT header.DepartmentId, kpi.ResponsiblePersonId, period.ID as PmsPeriodId FROM _as_DORDERA_Kpi kpi
	LEFT JOIN _as_DORDERA_KpiHeader header
		ON kpi.KpiHeaderId = header.ID
	LEFT JOIN _as_DORDERA_PmsPeriod period
		ON period.ID in ({periodIds})
	GROUP BY header.DepartmentId, kpi.ResponsiblePersonId, period.ID
	HAVING DepartmentId <> 0 AND ResponsiblePersonId <> 0
		AND NOT EXISTS(SELECT * FROM _as_DORDERA_Batch WHERE DepartmentId = header.DepartmentId AND WorkflowStatus = 4 AND PmsPeriodId = period.ID)) Results
LEFT JOIN _as_DORDERA_Department dep
	ON Results.DepartmentId = dep.ID
LEFT JOIN UM_User u
	ON u.ID = Results.ResponsiblePersonId
LEFT JOIN _as_DORDERA_PmsPeriod per
	ON Results.PmsPeriodId = per.ID";

        System.Data.DataTable result = core.Database.FillTable(query);

        // Items are grouped under matching EmailUser keys, so each user gets one mail listing all
        // their departments and periods.
        Dictionary<EmailUser, List<EmailItem>> emailContentPerUser = new Dictionary<EmailUser, List<EmailItem>>();
        foreach (DataRow row in result.Rows)
        {
          EmailItem item = new EmailItem(
            row.FieldOrDefault<string>("DepartmentName"),
            row.FieldOrDefault<string>("PeriodName"),
            row.FieldOrDefault<DateTime>("PeriodDueDate")
            );

          EmailUser user = new EmailUser(
            row.FieldOrDefault<long>("UserId"),
            row.FieldOrDefault<string>("Username"),
            row.FieldOrDefault<string>("Email")
            );

          // LEFT JOINs can produce rows with a missing user, department or period. A row is
          // skipped unless it has a non-zero user ID and non-empty username, email, department
          // name and period name.
          if (user.UserId != 0 && user.UserName != "" && user.UserName != null && user.UserName != "" && user.UserName != null && user.Email != "" && user.Email != null && item.DepartmentName != "" && item.DepartmentName != null && item.PeriodName != "" && item.PeriodName != null)
          {
            if (emailContentPerUser.ContainsKey(user))
            {
              emailContentPerUser[user].Add(item);
            }
            else
            {
              emailContentPerUser.Add(user, new List<EmailItem>() { item });
            }
          }
        }

        if (emailContentPerUser.Keys.Count > 0)
        {
          foreach (EmailUser user in emailContentPerUser.Keys)
          {
            List<EmailItem> items = emailContentPerUser[user];
            StringBuilder content = new StringBuilder();
            content.Append("<ul>");
            foreach (EmailItem item in items)
            {
              // In a custom .NET format string, "/" is replaced by the current culture's date
              // separator, so the printed separator follows the server culture.
              content.Append($"<li>{item.DepartmentName} ({item.PeriodName}, due {item.PeriodDueDate.ToString("MM/dd/yyyy")})</li>");
            }
            content.Append("</ul>");
            // The built HTML list fills the {periods} placeholder of the KpiActualsDue email
            // template.
            mailService.SendEmailByEmail(EmailType.KpiActualsDue, user.UserName, user.Email, includeSignature: true, customParameters: new Dictionary<string, string>() { { "{periods}", content.ToString() } }, core: core);
          }
        }
      }
    }

    /// <summary>
    /// A missing version setting reads as 0 and fails. Example: a stored version of 57 passes the
    /// check for 57 but fails the one for 58.
    /// </summary>
    bool IsMinimumVersion(Lordenix.LordenixCore core, int minimumVersion)
    {
      int version = core.Database.RunScalar<int>("SELECT COALESCE((SELECT Value FROM _as_USM_UpdateManagerSettings WHERE Name = 'DatabaseVersion'), 0)");
      if(version == 0 || version < minimumVersion)
      {
        return false;
      }
      return true;
    }
  }
}
