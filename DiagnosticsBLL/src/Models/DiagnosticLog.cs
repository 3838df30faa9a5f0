/*
 * Persisted record of one diagnostic run, holding its severity, summary message, any exception
 * text and the time it ran. DiagnosticId links it to its diagnostic, whose object is not stored.
 * Errors holds the run's error rows in memory; each error is saved separately once the log has an
 * ID.
 */
using Lordenix.DataAwareObject;
using Lordenix;
using Lordenix.Helpers;
using System;
using System.Collections.Generic;


namespace Diagnostics.BLL.Models
{
    public class DiagnosticLog : DataAwareObject
    {
        public DiagnosticLog() : base(ModelCoreProviderHelper.CoreFetcher()) { }

        public DiagnosticLog(Lordenix.LordenixCore lordenixCore) : base(lordenixCore) { }

        /// <summary>
        /// Set to the worst error severity, or Note when there are no errors.
        /// </summary>
        public Severity Severity { get; set; }
        [SizeConstraint(256)]
        public string ErrorMessage { get; set; }
        public string ReturnData { get; set; }
        [SizeConstraint(256)]
        public string Message { get; set; }
        public DateTime DateExecuted { get; set; }
        public long DiagnosticId { get; set; }

        [IgnoreProperty]
        public Diagnostic Diagnostic { get; set; }

        public List<DiagnosticLogError> Errors = new List<DiagnosticLogError>();
    }
}
