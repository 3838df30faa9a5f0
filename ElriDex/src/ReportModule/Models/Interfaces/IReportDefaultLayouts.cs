using Lordenix.DataAwareObject;

namespace ElriDex.ReportModule.Models.Interfaces
{
    /// <summary>
    /// The layouts a report uses by default for preview, print and email. Each is loaded lazily.
    /// </summary>
    public interface IReportDefaultLayouts : IDataAwareObject
    {
        /// <summary>
        /// Gets or sets the default preview.
        /// </summary>
        /// <value>
        /// The default preview.
        /// </value>
        LazyDataAware<IReportLayout> DefaultPreview { get; set; }

        /// <summary>
        /// Gets or sets the default printer.
        /// </summary>
        /// <value>
        /// The default printer.
        /// </value>
        LazyDataAware<IReportLayout> DefaultPrint { get; set; }

        /// <summary>
        /// Gets or sets the default email.
        /// </summary>
        /// <value>
        /// The default email.
        /// </value>
        LazyDataAware<IReportLayout> DefaultEmail { get; set; }
    }
}
