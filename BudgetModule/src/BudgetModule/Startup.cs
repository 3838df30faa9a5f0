/*
 * Starts both schedule helpers with the "WebApi" connection string on a background task, so
 * Configuration returns before they finish.
 */
using System.Threading.Tasks;
using ElriDex.DiagnosticsModule.Helpers;
using ElriDex.ReportModule.Helpers;
using Owin;
using System.Configuration;

namespace BudgetModule
{
    public class Startup
    {
        public void Configuration(IAppBuilder app)
        {
            // The task is not awaited, so a missing "WebApi" entry or a helper failure faults only
            // this task and never Configuration itself.
            Task.Run(() =>
            {
                var connectionString = ConfigurationManager.ConnectionStrings["WebApi"].ConnectionString;
                new ScheduleMefHelper().Initialize(app, connectionString);
                new ReportScheduleMefHelper().Initialize(app, connectionString);
            });
        }
    }
}
