using Lordenix.DataAwareObject;

namespace ReportContracts.Models.Interfaces
{
    /// <summary>
    /// A saved layout belonging to one report.
    /// </summary>
    public interface IReportLayout : IDataAwareObject
    {
        /// <summary>
        /// The name of the layout
        /// </summary>
        string LayoutName { get; set; }

        /// <summary>
        /// The description of the layout
        /// </summary>
        string LayoutDescription { get; set; }

        /// <summary>
        /// Is the layout editable
        /// </summary>
        bool IsSaveable { get; set; }

        /// <summary>
        /// Reference to the report
        /// </summary>
        long Report { get; set; }

        /// <summary>
        /// The layout data
        /// </summary>
        string LayoutData { get; set; }

        /// <summary>
        /// The button macro
        /// </summary>
        string Macro { get; set; }
    }
}
