/*
 * Reads, deletes and runs diagnostics against one database, always through the core given at
 * construction. HandleDueDiagnosticBatches is the entry point for scheduled runs. It picks the
 * batches whose NextRunDate has passed and runs each diagnostic as a query or an action. It then
 * saves a log with its errors, mails per-diagnostic reports, advances the batch and mails one
 * batch report. A failing diagnostic becomes a Critical log and the batch goes on. A batch failure
 * before the batch is saved leaves NextRunDate unchanged, so the batch is picked again on the next
 * run.
 */
using System;
using Diagnostics.BLL.Models;
using System.Collections.Generic;
using Lordenix;
using Diagnostics.BLL.Enums;
using System.Data;
using System.Linq;
using Lordenix.Data.Databases;
using Lordenix.Helpers.Extentions;
using ElriDex.DiagnosticsModule.Helpers;
using TorviVan.Helpers;

namespace Diagnostics.BLL.Services
{
    public class DiagnosticsService
    {
        private LordenixCore lordenixCore;

        /// <summary>
        /// This is null when the core is null.
        /// </summary>
        private IDatabaseObject db { get { return lordenixCore?.Database; } }

        public DiagnosticsService(LordenixCore core)
        {
            lordenixCore = core;
        }

        public IEnumerable<Diagnostic> GetAllDiagnostics()
        {
            return new Diagnostic(lordenixCore).GetList<Diagnostic>();
        }

        public Diagnostic GetDiagnosticById(long diagnosticId)
        {
            // Ids below 1 are rejected before any database call.
            if (diagnosticId < 1) throw new ArgumentOutOfRangeException("diagnosticId cannot be less than 1.");
            var t = new Diagnostic(lordenixCore);
            t.LoadById<Diagnostic>(diagnosticId);
            return t;
        }

        public void DeleteDiagnostic(long diagnosticId)
        {
            if (diagnosticId < 1) throw new ArgumentOutOfRangeException("diagnosticId cannot be less than 1.");
            var d = GetDiagnosticById(diagnosticId);
            if (d == null) throw new ArgumentException(string.Format("Diagnostic not found with id: {0}", diagnosticId));
            d.Delete();
        }

        public IEnumerable<DiagnosticLog> GetDiagnosticLogsForDiagnostic(long diagnosticId)
        {
            if (diagnosticId < 1) throw new ArgumentOutOfRangeException("diagnosticId cannot be less than 1.");
            // The dictionary key is the column to filter on, so only logs for this diagnostic are
            // returned.
            return new DiagnosticLog(lordenixCore).GetList<DiagnosticLog>(new Dictionary<string, object>()
            {
                {"DiagnosticId", diagnosticId }
            });
        }

        public IEnumerable<DiagnosticBatch> GetAllDiagnosticBatches()
        {
            return new DiagnosticBatch(lordenixCore).GetList<DiagnosticBatch>();
        }

        public DiagnosticBatch GetDiagnosticBatchById(long diagnosticBatchId)
        {
            if (diagnosticBatchId < 1) throw new ArgumentOutOfRangeException("diagnosticBatchId cannot be less than 1.");
            var t = new DiagnosticBatch(lordenixCore);
            t.LoadById<DiagnosticBatch>(diagnosticBatchId);
            return t;
        }

        public void DeleteDiagnosticBatch(long diagnosticBatchId)
        {
            if (diagnosticBatchId < 1) throw new ArgumentOutOfRangeException("diagnosticBatchId cannot be less than 1.");
            var d = GetDiagnosticBatchById(diagnosticBatchId);
            if (d == null) throw new ArgumentException(string.Format("DiagnosticBatch not found with id: {0}", diagnosticBatchId));
            d.Delete();
        }

        public IEnumerable<Diagnostic> GetDiagnosticsForBatch(long diagnosticBatchId)
        {
            if (diagnosticBatchId < 1) throw new ArgumentOutOfRangeException("diagnosticBatchId cannot be less than 1.");
            return new Diagnostic(lordenixCore).GetList<Diagnostic>(new Dictionary<string, object>()
            {
                {"DiagnosticBatchId", diagnosticBatchId }
            });
        }

        /// <summary>
        /// Loads by batch.ID and attaches this same batch object to every diagnostic; ToList gives
        /// a concrete list that ForEach can set and that is returned.
        /// </summary>
        public List<Diagnostic> GetDiagnosticsForBatch(DiagnosticBatch batch)
        {
            var t = GetDiagnosticsForBatch(batch.ID).ToList();
            t.ForEach(d => { d.Batch = batch; });
            return t;
        }

        public IEnumerable<DiagnosticLog> GetAllDiagnosticLogs()
        {
            return new DiagnosticLog(lordenixCore).GetList<DiagnosticLog>();
        }

        public DiagnosticLog GetDiagnosticLogById(long diagnosticLogId)
        {
            if (diagnosticLogId < 1) throw new ArgumentOutOfRangeException("diagnosticLogId cannot be less than 1.");
            var t = new DiagnosticLog(lordenixCore);
            t.LoadById<DiagnosticLog>(diagnosticLogId);
            return t;
        }

        public void DeleteDiagnosticLog(long diagnosticLogId)
        {
            if (diagnosticLogId < 1) throw new ArgumentOutOfRangeException("diagnosticLogId cannot be less than 1.");
            var d = GetDiagnosticLogById(diagnosticLogId);
            if (d == null) throw new ArgumentException(string.Format("DiagnosticLog not found with id: {0}", diagnosticLogId));
            d.Delete();
        }

        public IEnumerable<DiagnosticLogError> GetDiagnosticLogErrorsForLog(long diagnosticLogId)
        {
            if (diagnosticLogId < 1) throw new ArgumentOutOfRangeException("diagnosticLogId cannot be less than 1.");
            return new DiagnosticLogError(lordenixCore).GetList<DiagnosticLogError>(new Dictionary<string, object>()
            {
                {"DiagnosticLogId", diagnosticLogId }
            });
        }

        public void HandleDueDiagnosticBatches()
        {
            // Here db is the lambda's batch parameter, not the database property. The comparison
            // is strict and uses local time. Unscheduled batches already set to DateTime.MaxValue
            // never match again.
            var batches = GetAllDiagnosticBatches().Where(db => db.NextRunDate < DateTime.Now);

            foreach (var batch in batches)
            {
                try
                {
                    // An exception while loading the diagnostics goes to the batch-level catch, so
                    // the batch is not advanced.
                    var batchDiagnostics = GetDiagnosticsForBatch(batch);
                    var batchLogs = new List<DiagnosticLog>();
                    foreach (var diagnostic in batchDiagnostics)
                    {
                        try
                        {
                            DiagnosticLog diagnosticLog = null;
                            // For an unrecognised type, diagnosticLog stays null, so the save call
                            // throws and the catch below records a failed diagnostic.
                            switch (diagnostic.DiagnosticType)
                            {
                                case DiagnosticType.Query:
                                    diagnosticLog = GetLogFromDiagnosticQuery(diagnostic);
                                    break;
                                case DiagnosticType.Action:
                                    diagnosticLog = GetLogFromDiagnosticAction(diagnostic);
                                    break;
                                default:
                                    break;
                            }
                            SaveSuccessfulDiagnosticLog(diagnosticLog);
                            batchLogs.Add(diagnosticLog);
                        }
                        catch (Exception ex)
                        {
                            // The failure log is Critical and carries the exception message. It
                            // joins batchLogs so the batch report lists it, but it gets no
                            // per-diagnostic mail.
                            var diagnosticLog = new DiagnosticLog(lordenixCore);
                            diagnosticLog.Message = "Failed to run diagnostic " + diagnostic.Name;
                            diagnosticLog.Severity = Lordenix.Severity.Critical;
                            diagnosticLog.DateExecuted = DateTime.Now;
                            diagnosticLog.ErrorMessage = ex.Message;
                            diagnosticLog.Diagnostic = diagnostic;
                            diagnosticLog.Save(false);
                            batchLogs.Add(diagnosticLog);
                        }
                    }
                    // This runs after every diagnostic has been tried, even if all of them failed.
                    FinishDiagnosticBatch(batch, batchLogs);
                }
                catch (Exception ex)
                {
                    // This log has no diagnostic attached and is not mailed.
                    var diagnosticLog = new DiagnosticLog(lordenixCore);
                    diagnosticLog.Message = "Failed to run diagnostic batch " + batch.Name;
                    diagnosticLog.Severity = Lordenix.Severity.Critical;
                    diagnosticLog.DateExecuted = DateTime.Now;
                    diagnosticLog.ErrorMessage = ex.Message;
                    diagnosticLog.Save(false);
                }

            }
        }

        /// <summary>
        /// For example, a log with 3 errors gets the message "Diagnostic ran with 3 errors." and
        /// the worst of their severities. The log is saved before its errors so that its ID can be
        /// copied into each error.
        /// </summary>
        private void SaveSuccessfulDiagnosticLog(DiagnosticLog diagnosticLog)
        {
            diagnosticLog.Message = string.Format("Diagnostic ran with {0} errors.", diagnosticLog.Errors.Count());
            diagnosticLog.DateExecuted = DateTime.Now;
            diagnosticLog.Severity = Lordenix.Severity.Note;
            if (diagnosticLog.Errors.Any())
            {
                // The lowest Severity value counts as the most serious, so Min picks the worst
                // error; with no errors the log stays Note.
                diagnosticLog.Severity = diagnosticLog.Errors.Min(d => d.Severity);
            }
            diagnosticLog.Save(false);
            foreach (var error in diagnosticLog.Errors)
            {
                error.DiagnosticLogId = diagnosticLog.ID;
                error.Save(false);
            }
            // Mail goes out when the diagnostic is AlwaysNotify or the run found errors;
            // NotifyErrorsOnly with zero errors sends nothing. SendMailForDiagnosticLog also
            // requires addresses.
            if (diagnosticLog.Diagnostic.NotificationType == NotificationType.AlwaysNotify
                || diagnosticLog.Errors.Count() > 0)
            {
                SendMailForDiagnosticLog(diagnosticLog);
            }
        }

        /// <summary>
        /// For example, a one-hour schedule finishing at 10:00 next runs after 11:00. The next run
        /// is measured from the finish time, so runs shift later by their duration. An unscheduled
        /// batch gets MaxValue and is never due again.
        /// </summary>
        private void FinishDiagnosticBatch(DiagnosticBatch batch, IEnumerable<DiagnosticLog> batchLogs)
        {
            if (batch.IsScheduled)
            {
                batch.NextRunDate = DateTime.Now + batch.ScheduleTimeSpan;
            }
            else
            {
                batch.NextRunDate = DateTime.MaxValue;
            }
            batch.Save(false);
            SendMailForDiagnosticBatch(batch, batchLogs);
        }

        private DiagnosticLog GetLogFromDiagnosticQuery(Diagnostic diagnostic)
        {
            // The query runs on this service's own database. A query that returns no rows yields a
            // log with no errors, which is saved as Note.
            var queryResults = db.FillTable(diagnostic.Query).AsEnumerable();
            var diagnosticLog = new DiagnosticLog(lordenixCore);
            diagnosticLog.DiagnosticId = diagnostic.ID;
            diagnosticLog.Diagnostic = diagnostic;
            foreach (var result in queryResults)
            {
                var diagnosticLogError = new DiagnosticLogError(lordenixCore);
                // The log is not saved yet; this ID is overwritten after the log is saved.
                diagnosticLogError.DiagnosticLogId = diagnosticLog.ID;
                diagnosticLogError.DiagnosticLog = diagnosticLog;
                // The Severity column is read as an int and cast to the enum.
                diagnosticLogError.Severity = (Lordenix.Severity)result.FieldOrDefault<int>("Severity");
                diagnosticLogError.Message = result.FieldOrDefault<string>("Message");
                diagnosticLogError.PayLoad = result.FieldOrDefault<string>("PayLoad");
                diagnosticLog.Errors.Add(diagnosticLogError);
            }
            return diagnosticLog;
        }

        private DiagnosticLog GetLogFromDiagnosticAction(Diagnostic diagnostic)
        {
            // The action is found by its guid and run with this core. An error of any other
            // IDiagnosticLogError type makes Cast throw at ToList, which is recorded as a failed
            // diagnostic.
            var diagnosticLogErrors = new ActionRunnerMefHelper().RunAction(diagnostic.ActionControllerGuid, lordenixCore);
            var diagnosticLog = new DiagnosticLog(lordenixCore);
            diagnosticLog.DiagnosticId = diagnostic.ID;
            diagnosticLog.Diagnostic = diagnostic;
            diagnosticLog.Errors = diagnosticLogErrors.Cast<DiagnosticLogError>().ToList();
            return diagnosticLog;
        }

        private IEnumerable<string> SplitAddresses(string addresses)
        {
            // For example, "a;b; a" gives "a" and "b", while "a;" keeps an empty entry.
            return addresses.Split(';').Select(a => a.Trim()).Distinct();
        }

        private void SendMailForDiagnosticLog(DiagnosticLog log)
        {
            // Unlike the batch report, addresses here are split on ';' without trimming or
            // removing duplicates.
            if (!string.IsNullOrWhiteSpace(log.Diagnostic.EmailAddresses))
            {
                var subject = GetDiagnosticLogSubjectHeader(log);
                MailHelper.MailMessage(
                    GetDiagnosticLogBody(log),
                    log.Diagnostic.EmailAddresses.Split(';'),
                    subject: subject);
            }
        }

        private void SendMailForDiagnosticBatch(DiagnosticBatch batch, IEnumerable<DiagnosticLog> batchLogs)
        {
            if (string.IsNullOrWhiteSpace(batch.EmailAddresses)) return;
            // Only Errors entries count. A batch whose diagnostics all threw has no entries, so
            // with NotifyErrorsOnly it sends no batch mail.
            var allErrors = batchLogs.SelectMany(b => b.Errors.Select(e => e.Severity));
            var highestErrorSeverity = Lordenix.Severity.Note;
            if (allErrors.Any())
            {
                highestErrorSeverity = allErrors.Min();
            }
            else if (batch.NotificationType == NotificationType.NotifyErrorsOnly)
            {
                return;
            }
            // For example, "Diagnostic batch report Nightly [Note]" when no errors were found.
            var subject = string.Format("Diagnostic batch report {0} [{1}]", batch.Name, highestErrorSeverity);
            // The body puts each log's header above its body, with a blank line between logs.
            MailHelper.MailMessage(
                string.Join(
                    Environment.NewLine + Environment.NewLine,
                    batchLogs.Select(l => GetDiagnosticLogSubjectHeader(l) + Environment.NewLine + GetDiagnosticLogBody(l))),
                SplitAddresses(batch.EmailAddresses),
                subject: subject);
        }

        private string GetDiagnosticLogSubjectHeader(DiagnosticLog log)
        {
            return string.Format("Diagnostic report {0} [{1}]", log.Diagnostic.Name, log.Severity);
        }

        private string GetDiagnosticLogBody(DiagnosticLog log)
        {
            // Each error takes one line as "[Severity] Message"; with no errors, nothing follows
            // "Errors:".
            var allErrors = string.Join(Environment.NewLine, log.Errors.Select(a => string.Format("[{0}] {1}", a.Severity, a.Message)));
            return "Result: "
                    + Environment.NewLine
                    + log.Message
                    + Environment.NewLine
                    + log.ErrorMessage
                    + Environment.NewLine
                    + "Errors:"
                    + Environment.NewLine
                    + allErrors;
        }
    }
}
