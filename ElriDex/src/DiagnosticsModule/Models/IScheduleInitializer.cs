/*
 * Contract called with the OWIN app builder and a connection string; ScheduleMefHelper imports it.
 */
using Owin;

namespace ElriDex.DiagnosticsModule.Models
{
    public interface IScheduleInitializer
    {
        void InitializeAppDomain(IAppBuilder app, string connectionString);
    }
}
