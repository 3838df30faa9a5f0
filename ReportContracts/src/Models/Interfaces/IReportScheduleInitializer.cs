/*
 * Contract that ReportScheduler imports to start scheduling on an OWIN app, in multiple or single
 * mode.
 */
using Owin;

namespace ReportContracts.Models.Interfaces
{
    public interface IReportScheduleInitializer
    {
        void InitializeAppDomainMultiple(IAppBuilder app, string connectionString);

        void InitializeAppDomainSingle(IAppBuilder app, string connectionString);
    }
}
