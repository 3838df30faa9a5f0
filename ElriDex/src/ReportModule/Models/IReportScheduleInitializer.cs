using Owin;

namespace ElriDex.ReportModule.Models
{
    /// <summary>
    /// Report scheduling setup, called with the OWIN app builder and the database connection
    /// string. There is one variant for a single application domain and one for multiple.
    /// </summary>
    public interface IReportScheduleInitializer
    {
        /// <summary>
        /// Initializes the application domain single.
        /// </summary>
        /// <param name="app">The application.</param>
        /// <param name="connectionString">The connection string.</param>
        void InitializeAppDomainSingle(IAppBuilder app, string connectionString);

        /// <summary>
        /// Initializes the application domain multiple.
        /// </summary>
        /// <param name="app">The application.</param>
        /// <param name="connectionString">The connection string.</param>
        void InitializeAppDomainMultiple(IAppBuilder app, string connectionString);
    }
}
