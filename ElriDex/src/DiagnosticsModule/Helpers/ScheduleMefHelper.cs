using ElriDex.DiagnosticsModule.Models;
using Lordenix.Helpers;
using Owin;
using System.ComponentModel.Composition;

namespace ElriDex.DiagnosticsModule.Helpers
{
    /// <summary>
    /// The import allows a default, so with no export the initializer stays null and Initialize
    /// skips the call.
    /// </summary>
    public class ScheduleMefHelper
    {
        [Import(typeof(IScheduleInitializer), AllowDefault = true)]
        IScheduleInitializer IScheduleInitializer;

        public void Initialize(IAppBuilder app, string connectionString)
        {
            // Composition must run before the call below, or the import is unset.
            CompositionHelper.MefCompose(this);

            if (this.IScheduleInitializer != null)
                this.IScheduleInitializer.InitializeAppDomain(app, connectionString);
        }
    }
}
