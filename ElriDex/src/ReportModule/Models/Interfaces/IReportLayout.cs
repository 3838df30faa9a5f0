using Lordenix.DataAwareObject;

namespace ElriDex.ReportModule.Models.Interfaces
{
    /// <summary>
    /// A saved report layout. Layout holds its content as raw bytes.
    /// </summary>
    public interface IReportLayout : IDataAwareObject
    {
        /// <summary>
        /// Gets or sets the name of the layout.
        /// </summary>
        /// <value>
        /// The name of the layout.
        /// </value>
        string LayoutName { get; set; }

        /// <summary>
        /// Gets or sets the layout description.
        /// </summary>
        /// <value>
        /// The layout description.
        /// </value>
        string LayoutDescription { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is saveable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is saveable; otherwise, <c>false</c>.
        /// </value>
        bool IsSaveable { get; set; }

        /// <summary>
        /// Gets or sets the report.
        /// </summary>
        /// <value>
        /// The report.
        /// </value>
        LazyDataAware<IReportModel> Report { get; set; }

        /// <summary>
        /// Gets or sets the layout.
        /// </summary>
        /// <value>
        /// The layout.
        /// </value>
        byte[] Layout { get; set; }

        /// <summary>
        /// TemplatePath and Macro are stored with the layout without any interpretation in this
        /// contract.
        /// </summary>
        string TemplatePath { get; set; }

        string Macro { get; set; }
    }
}
