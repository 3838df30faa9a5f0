/*
 * Persisted definition of one diagnostic check, either a SQL query or an action chosen by
 * ActionControllerGuid, that belongs to a batch through DiagnosticBatchId. The Batch property is
 * not stored.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Diagnostics.BLL.Enums;
using System;

namespace Diagnostics.BLL.Models
{
    public class Diagnostic : DataAwareObject
    {

        public Diagnostic() : base(ModelCoreProviderHelper.CoreFetcher()) { }

        public Diagnostic(Lordenix.LordenixCore lordenixCore) : base(lordenixCore) { }

        [SizeConstraint(256)]
        public string Name { get; set; }

        public DiagnosticType DiagnosticType { get; set; }

        /// <summary>
        /// DiagnosticsService runs this as given; each returned row becomes one error, read from
        /// the Severity, Message and PayLoad columns.
        /// </summary>
        public string Query { get; set; }
        
        public Guid ActionControllerGuid { get; set; }

        public long DiagnosticBatchId { get; set; }

        [SizeConstraint(256)]
        public string AdditionalInfo { get; set; }

        [SizeConstraint(256)]
        public string EmailAddresses { get; set; }

        [IgnoreProperty]
        public DiagnosticBatch Batch { get; set; }

        public NotificationType NotificationType { get; set; }
    }
}
