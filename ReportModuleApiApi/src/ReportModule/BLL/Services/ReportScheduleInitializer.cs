/*
 * Registers and runs scheduled report mailings. Initialization either loops over every ServerInfo
 * database or takes one connection string. For each one, it builds a core for that database and
 * selects the report tasks whose cron expression is not blank. It then registers a Hangfire
 * recurring job per task, keyed by server, database and task ID. When a job fires, RunReportTask
 * reloads the task and generates its layout through ReportService bound to that core. It mails the
 * result to each of the task's address records, then writes the outcome and time back to the task.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Mail;
using Hangfire;
using Lordenix;
using Lordenix.Data.Databases.MSSQL;
using Lordenix.Helpers.Extentions;
using Lordenix.Net.Email;
using Newtonsoft.Json;
using Owin;
using ReportContracts.Models;
using TorviVan;
using TorviVan.Helpers;
using TorviVan.Models;

namespace ReportModule.BLL.Services
{
    /// <summary>
    /// Found through MEF; schedules one recurring job for each report task that has a cron
    /// expression. The job generates the task's report and mails it to the task's addresses.
    /// Hangfire's storage and server are set up by the diagnostics schedule initializer, which
    /// the application starts first.
    /// </summary>
    [Export(typeof(ElriDex.ReportModule.Models.IReportScheduleInitializer))]
    [Export(typeof(ReportContracts.Models.Interfaces.IReportScheduleInitializer))]
    public class ReportScheduleInitializer : ElriDex.ReportModule.Models.IReportScheduleInitializer, ReportContracts.Models.Interfaces.IReportScheduleInitializer
    {
        /// <summary>
        /// Schedules every ServerInfo database in turn; a failure for one server is logged with its
        /// name and ID and the loop moves on to the next server.
        /// </summary>
        public void InitializeAppDomainMultiple(IAppBuilder app, string connectionString)
        {
            var serverInfos = new ServerInfo().GetList<ServerInfo>();
            foreach (ServerInfo serverInfo in serverInfos)
            {
                try
                {
                    ScheduleReportTasks(serverInfo.ConnectionString);
                }
                catch (Exception ex)
                {
                    WebApiCore.LogException(ex, customData: new Dictionary<string, string>() {
                    {"ServerInfoName", serverInfo.Name },
                    {"ServerInfo.ID", serverInfo.ID.ToString() }});
                }
            }
        }

        /// <summary>
        /// Unlike the multiple variant, an exception from building the core or loading the task
        /// list reaches the caller here.
        /// </summary>
        public void InitializeAppDomainSingle(IAppBuilder app, string connectionString)
        {
            ScheduleReportTasks(connectionString);
        }

        public void ScheduleReportTasks(string connectionString)
        {
            // GetScheduledTasks filters lazily, so the task query runs when this loop starts,
            // outside the per-task try; a failure there is not caught by it.
            foreach (ReportTask reportTask in GetScheduledTasks(GenerateCore(connectionString)))
            {
                try
                {
                    var reportTaskId = reportTask.ID;
                    // Hangfire stores the method and its arguments, so the job finds the task
                    // again in the same database when it runs.
                    Expression<Action> reportJob = () => this.RunReportTask(connectionString, reportTaskId);
                    // The job ID combines data source, catalog and task ID, so equal task IDs in
                    // different databases get separate jobs. For example, server "sql01", database
                    // "Reports" and task 7 give "sql01 Reports ReportTask 7". AddOrUpdate replaces
                    // an existing job with that ID, so running initialization again updates the
                    // cron expression instead of adding a second job.
                    RecurringJob.AddOrUpdate(GetJobId(connectionString, reportTaskId), reportJob, reportTask.CronExpression);
                }
                catch (Exception ex)
                {
                    WebApiCore.LogException(ex, customData: new Dictionary<string, string>() {
                    {"ReportTaskName", reportTask.Name },
                    {"ReportTask.ID", reportTask.ID.ToString() }});
                }
            }
        }

        /// <summary>
        /// Tasks without a cron expression are not scheduled.
        /// </summary>
        public IEnumerable<ReportTask> GetScheduledTasks(LordenixCore core)
        {
            return new ReportTask(core).GetList<ReportTask>().Where(t => !string.IsNullOrWhiteSpace(t.CronExpression));
        }

        /// <summary>
        /// Called by the recurring job with the stored arguments, so it builds its own core from
        /// the connection string.
        /// </summary>
        public void RunReportTask(string connectionString, long reportTaskId)
        {
            var core = GenerateCore(connectionString);
            var reportTask = new ReportTask(core).LoadById(reportTaskId);
            if (reportTask == null)
            {
                // The task was deleted after it was scheduled.
                RecurringJob.RemoveIfExists(GetJobId(connectionString, reportTaskId));
                // Nothing is logged or saved here, since there is no task record left to write to.
                return;
            }

            try
            {
                // The stored JSON object maps filter field names, with their ## delimiters, to
                // values. When it is blank, the empty dictionary makes the filter defaults supply
                // every value.
                var parameters = string.IsNullOrWhiteSpace(reportTask.FilterValues)
                    ? new Dictionary<string, object>()
                    : JsonConvert.DeserializeObject<Dictionary<string, object>>(reportTask.FilterValues);
                // SetCore makes the report queries and lookups run against this task's database
                // rather than the default core.
                var result = new ReportService().SetCore(core).GenerateReport(reportTask.ReportLayout, parameters);
                var addresses = new TaskAddress(core).GetList<TaskAddress>(new Dictionary<string, object>() {
                    { "ReportTask", reportTask.ID }
                });
                // DataStream is null when the report returned no rows; SendIfEmpty still sends the
                // mails then, only without an attachment.
                if (result.DataStream != null || reportTask.SendIfEmpty)
                {
                    foreach (TaskAddress address in addresses)
                    {
                        SendReport(address, result);
                    }
                    // The count is of address records, not recipients. Two records with three
                    // recipients each give "Sent to 2 address(es)."
                    reportTask.LastRunLog = string.Format("Sent to {0} address(es).", addresses.Count());
                }
                else
                {
                    reportTask.LastRunLog = "No data; nothing sent.";
                }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so the run ends normally. The failure shows in
                // LastRunLog and the exception log.
                reportTask.LastRunLog = ex.Message;
                WebApiCore.LogException(ex, customData: new Dictionary<string, string>() {
                    {"ReportTaskName", reportTask.Name },
                    {"ReportTask.ID", reportTask.ID.ToString() }});
            }
            // Both the success path and the caught failure path reach this point, so LastRunDate
            // is stamped on every run of an existing task, in local time.
            reportTask.LastRunDate = DateTime.Now;
            reportTask.Save(false);
        }

        private void SendReport(TaskAddress address, ReportGenerationResult result)
        {
            // Each address record produces its own message, with its own subject, body and
            // recipient lists.
            var mail = new MailMessage() { Subject = address.Subject, Body = address.Body };
            AddAddresses(mail.To, address.To);
            AddAddresses(mail.CC, address.Cc);
            AddAddresses(mail.Bcc, address.Bcc);
            if (result.DataStream != null)
            {
                mail.Attachments.Add(new StreamAttachment(result.DataStream, result.FileName).GenerateAttachment());
            }
            MailHelper.Mail(mail);
        }

        private void AddAddresses(MailAddressCollection collection, string addresses)
        {
            foreach (var address in (addresses ?? "").Split(';').Select(a => a.Trim()).Where(a => a.Length > 0))
            {
                collection.Add(address);
            }
        }

        /// <summary>
        /// Parses the same connection string as GenerateCore, so scheduling and removal compute
        /// identical IDs for one database.
        /// </summary>
        private string GetJobId(string connectionString, long reportTaskId)
        {
            var connect = new SqlConnectionStringBuilder(connectionString);
            return connect.DataSource + " " + connect.InitialCatalog + " ReportTask " + reportTaskId;
        }

        /// <summary>
        /// Creates a fresh core for one database; forms are turned off because this code runs
        /// inside the web service.
        /// </summary>
        private LordenixCore GenerateCore(string connectionString)
        {
            var connString = new SqlConnectionStringBuilder(connectionString);
            var lordenixCore = new LordenixCore("RPM");
            lordenixCore.CanShowForms = false;
            lordenixCore.Database = new SQLDatabaseObjectParallel(lordenixCore, connString.DataSource, connString.ConnectionString);
            return lordenixCore;
        }
    }
}
