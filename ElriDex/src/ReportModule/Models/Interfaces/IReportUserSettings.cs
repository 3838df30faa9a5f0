using Lordenix.DataAwareObject;

namespace ElriDex.ReportModule.Models.Interfaces
{
    /// <summary>
    /// A user's own default layouts for one report, alongside the report-level DefaultLayouts.
    /// </summary>
    public interface IReportUserSettings : IDataAwareObject
    {

        /// <summary>
        /// Gets or sets the report.
        /// </summary>
        /// <value>
        /// The report.
        /// </value>
        LazyDataAware<IReportModel> Report { get; set; }

        /// <summary>
        /// Gets or sets the default preview.
        /// </summary>
        /// <value>
        /// The default preview.
        /// </value>
        LazyDataAware<IReportLayout> DefaultPreview { get; set; }

        /// <summary>
        /// Gets or sets the default print.
        /// </summary>
        /// <value>
        /// The default print.
        /// </value>
        LazyDataAware<IReportLayout> DefaultPrint { get; set; }

        /// <summary>
        /// Gets or sets the default email.
        /// </summary>
        /// <value>
        /// The default email.
        /// </value>
        LazyDataAware<IReportLayout> DefaultEmail { get; set; }

        /// <summary>
        /// Gets or sets the user identifier.
        /// </summary>
        /// <value>
        /// The user identifier.
        /// </value>
        long UserID { get; set; }
    }
}
