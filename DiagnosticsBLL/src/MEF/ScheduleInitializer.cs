/*
 * Sets up Hangfire with SQL Server job storage, its dashboard and its server, then registers
 * recurring jobs. There is one hourly cleanup job, plus one minutely diagnostics job for each
 * server entry whose database can list diagnostic batches. Each diagnostics run builds a fresh
 * core from its connection string and hands it to DiagnosticsService to run the batches that are
 * due. The cleanup job removes HandleDiagnostics jobs whose database can no longer list batches. A
 * setup failure for one server entry is logged and the loop goes on to the next.
 */
using TorviVan;
using Lordenix;
using ElriDex.DiagnosticsModule.Models;
using TorviVan.Models;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Hangfire;
using Hangfire.Storage;
using Owin;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Data.SqlClient;
using Lordenix.Data.Databases;
using Diagnostics.BLL.Models;
using Diagnostics.BLL.Services;
using Lordenix.Helpers;
using Lordenix.Data.Databases.MSSQL;
using Lordenix.DataAwareObject;

namespace Diagnostics.BLL.MEF
{
    [Export(typeof(IScheduleInitializer))]
    class ScheduleInitializer : IScheduleInitializer
    {
        public void InitializeAppDomain(IAppBuilder app, string connectionString)
        {
            // Storage is set first because the dashboard, the server and the AddOrUpdate calls in
            // ScheduleDiagnosticsForDataBases all use the current job storage.
            GlobalConfiguration.Configuration.UseSqlServerStorage(connectionString);
            app.UseHangfireDashboard();
            app.UseHangfireServer();
            ScheduleDiagnosticsForDataBases();
        }

        public void ScheduleDiagnosticsForDataBases()
        {
            // Hangfire records the method and its argument values rather than this object, so a
            // job must not depend on state held in this instance.
            Expression<Action> invalidJobBack = () => this.DeleteInvalidJobs();
            RecurringJob.AddOrUpdate("DeleteInvalidJobs", invalidJobBack, Cron.Hourly);
            var serverInfos = new ServerInfo().GetList<ServerInfo>();
            foreach (ServerInfo serverInfo in serverInfos)
            {
                try
                {
                    var lordenixCore = GenerateCore(serverInfo.ConnectionString);
                    try
                    {
                        // This probes whether the database holds batch data; a database error is
                        // rethrown with the server and catalog in the message, then logged by the
                        // outer catch.
                        new DiagnosticBatch(lordenixCore).GetList<DiagnosticBatch>();
                    }
                    catch (LordenixDatabaseException)
                    {
                        var failedConnect = new SqlConnectionStringBuilder(serverInfo.ConnectionString);
                        throw new LordenixDatabaseException("Failed to create HandleDiagnostics task. Database \""
                            + failedConnect.DataSource + " " + failedConnect.InitialCatalog + "\" unsuitable for Diagnostic Batch retrieval.");
                    }
                    StoredProcedures.CreateStoredProcedures(lordenixCore);
                    createTables(lordenixCore);
                    // The connection string is stored as the job argument at registration, so each
                    // job keeps its own server's string.
                    Expression<Action> diagnosticsJobBack = () => this.HandleDiagnostics(serverInfo.ConnectionString);
                    var backConnect = new SqlConnectionStringBuilder(serverInfo.ConnectionString);
                    // The job id is "DataSource InitialCatalog", for example "host1 DiagDb".
                    // AddOrUpdate replaces a job with the same id, so a restart does not duplicate
                    // jobs, and two entries with the same server and catalog share one job.
                    RecurringJob.AddOrUpdate(backConnect.DataSource + " " + backConnect.InitialCatalog, diagnosticsJobBack, Cron.Minutely);
                }
                catch (Exception ex)
                {
                    // The exception is logged with the entry's name and ID, and the loop moves on
                    // to the next server.
                    WebApiCore.LogException(ex, customData: new Dictionary<string, string>() {
                    {"ServerInfoName", serverInfo.Name },
                    {"ServerInfo.ID", serverInfo.ID.ToString() }});
                }
            }
        }

        public void HandleDiagnostics(string connectionString)
        {
            // Each run builds its own core, so no database state is carried over between runs.
            var diagnosticService = new DiagnosticsService(GenerateCore(connectionString));
            diagnosticService.HandleDueDiagnosticBatches();
        }

        public void DeleteInvalidJobs()
        {
            var serverInfos = new ServerInfo().GetList<ServerInfo>();
            using (var connection = JobStorage.Current.GetConnection())
            {
                foreach (var recurringJob in connection.GetRecurringJobs())
                {
                    // A HandleDiagnostics job has a single string argument, which is its
                    // connection string.
                    var connString = recurringJob.Job.Args.OfType<string>().FirstOrDefault();
                    // Only diagnostics jobs are checked, so the cleanup job is never removed here.
                    if (recurringJob.Job.Method.Name == "HandleDiagnostics")
                    {
                        try
                        {
                            // Any exception, whether from the connection string, the connection or
                            // the query, removes the job.
                            new DiagnosticBatch(GenerateCore(connString)).GetList<DiagnosticBatch>();
                        }
                        catch
                        {
                            RecurringJob.RemoveIfExists(recurringJob.Id);
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Each call builds a new core named "DIAG" with CanShowForms off, using the parsed data
        /// source and the builder's connection string; nothing is cached.
        /// </summary>
        private LordenixCore GenerateCore(string connectionString)
        {
            var connString = new SqlConnectionStringBuilder(connectionString);
            var lordenixCore = new LordenixCore("DIAG");
            lordenixCore.CanShowForms = false;
            lordenixCore.Database = new SQLDatabaseObjectParallel(lordenixCore, connString.DataSource, connString.ConnectionString);
            return lordenixCore;
        }

        /// <summary>
        /// Constructs one instance of each model against the given core, then discards the
        /// instances.
        /// </summary>
        private void createTables(LordenixCore core)
        {
            new DiagnosticBatch(core);
            new Diagnostic(core);
            new DiagnosticLog(core);
            new DiagnosticLogError(core);
        }
    }
}
