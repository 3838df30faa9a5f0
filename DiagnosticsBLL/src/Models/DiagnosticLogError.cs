using Lordenix.DataAwareObject;
using ElriDex.DiagnosticsModule.Models;
using Lordenix;
using Lordenix.Helpers;

namespace Diagnostics.BLL.Models
{
    /// <summary>
    /// A single persisted error found by a diagnostic, linked to its log through DiagnosticLogId;
    /// action results arrive as IDiagnosticLogError and are cast to this type.
    /// </summary>
    public class DiagnosticLogError : DataAwareObject, IDiagnosticLogError
    {
        public DiagnosticLogError() : base(ModelCoreProviderHelper.CoreFetcher()) { }

        public DiagnosticLogError(LordenixCore lordenixCore) : base(lordenixCore) { }

        /// <summary>
        /// Chains to the parameterless constructor, so the core comes from ModelCoreProviderHelper
        /// rather than from the caller.
        /// </summary>
        public DiagnosticLogError(Severity severity, string message, string payLoad) : this()
        {
            Severity = severity;
            Message = message;
            PayLoad = payLoad;
        }
        public Severity Severity { get; set; }
        [SizeConstraint(256)]
        public string Message { get; set; }
        public string PayLoad { get; set; }
        public long DiagnosticLogId { get; set; }

        [IgnoreProperty]
        public DiagnosticLog DiagnosticLog { get; set; }
    }
}
