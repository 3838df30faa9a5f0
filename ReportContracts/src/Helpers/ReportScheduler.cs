/*
 * Hands scheduler start-up to an IReportScheduleInitializer found through MEF. Each method
 * composes this instance first so the imported field is filled, then delegates. Because
 * AllowDefault is set, the field stays null when no export is found.
 */
using ReportContracts.Models.Interfaces;
using Owin;
using Lordenix.Helpers;
using System.ComponentModel.Composition;

namespace ReportContracts.Helpers
{
    public class ReportScheduler
    {
        [Import(typeof(IReportScheduleInitializer),AllowDefault =true)]
        IReportScheduleInitializer IReportScheduleInitializer;

        public void Initialize(IAppBuilder app, string connectionString)
        {
            CompositionHelper.MefCompose(this);
            IReportScheduleInitializer.InitializeAppDomainMultiple(app, connectionString);
        }

        public void InitializeSingle(IAppBuilder app, string connectionString)
        {
            CompositionHelper.MefCompose(this);
            IReportScheduleInitializer.InitializeAppDomainSingle(app, connectionString);
        }
    }
}
