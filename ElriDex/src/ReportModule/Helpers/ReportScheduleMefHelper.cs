/*
 * Gets an IReportScheduleInitializer through MEF and hands it the OWIN app builder and a
 * connection string. Each entry point composes this object first, which fills the imported field,
 * and then calls the initializer.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;

using ElriDex.ReportModule.Models;
using Lordenix.Helpers;

using Owin;

namespace ElriDex.ReportModule.Helpers
{
	public class ReportScheduleMefHelper
	{
		/// <summary>
		/// This stays null until MefCompose runs, so both methods must compose before they call it.
		/// </summary>
		[Import(typeof(IReportScheduleInitializer))]
		IReportScheduleInitializer IReportScheduleInitializer = null;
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
