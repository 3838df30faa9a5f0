/*
 * Runner contract keyed by ActionGuid, which ActionRunnerMefHelper matches to pick a runner whose
 * results come back as log errors.
 */
using System;
using System.Collections.Generic;
using ElriDex.Enums;

namespace ElriDex.DiagnosticsModule.Models
{
    public interface IActionRunner
    {
        Guid ActionGuid { get; }
        List<IDiagnosticLogError> RunAction(Lordenix.LordenixCore core);
    }
    public interface IDiagnosticLogError
    {
        Lordenix.Severity Severity { get; set; }
        string Message { get; set; }
        string PayLoad { get; set; }
    }
}
