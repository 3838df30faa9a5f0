/*
 * Finds the action runner whose ActionGuid matches the given guid and runs it against the core,
 * returning its errors. A guid that matches no runner throws ArgumentException.
 */
using Lordenix;
using ElriDex.DiagnosticsModule.Models;
using Lordenix.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace ElriDex.DiagnosticsModule.Helpers
{
    public class ActionRunnerMefHelper
    {
        [ImportMany(typeof(IActionRunner))]
        IEnumerable<IActionRunner> ActionRunners;

        public List<IDiagnosticLogError> RunAction(Guid guid, LordenixCore core)
        {
            // The ImportMany field is filled only by composition, so this call must come before
            // the lookup.
            CompositionHelper.HangfireCompose(this);

            // If two runners share a guid, the first one found wins.
            var runnerToRun = ActionRunners.FirstOrDefault(a => a.ActionGuid == guid);
            if (runnerToRun != null)
                return runnerToRun.RunAction(core);
            else
                throw new ArgumentException($"Action with guid {guid} not found.");
        }
    }
}
