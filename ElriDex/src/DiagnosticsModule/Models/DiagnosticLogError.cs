/*
 * Carrier for one diagnostic result: severity, message and payload text, set through the
 * three-argument constructor or through the properties.
 */
using ElriDex.Enums;

namespace ElriDex.DiagnosticsModule.Models
{
    public class DiagnosticLogError : IDiagnosticLogError
    {
        public DiagnosticLogError()
        {

        }

        public DiagnosticLogError(Severity severity, string message, string payLoad)
        {
            Severity = severity;
            Message = message;
            PayLoad = payLoad;
        }

        public Severity Severity { get; set; }
        public string Message { get; set; }
        public string PayLoad { get; set; }
    }
}
