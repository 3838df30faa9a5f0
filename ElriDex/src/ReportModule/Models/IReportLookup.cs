using Lordenix.DataAwareObject;
using Lordenix.Report;

namespace ElriDex.ReportModule.Models
{
    /// <summary>
    /// Source of the choices for a Lookup parameter: Query runs under DbLogin. DisplayMember names
    /// the column that is shown and ValueMember the one whose value is used.
    /// </summary>
    public interface IReportLookup : IDataAwareObject
    {
        /// <summary>
        /// Gets or sets the db login.
        /// </summary>
        /// <value>The db login.</value>
        LazyDataAware<DatareaderLogins> DbLogin { get; set; }

        /// <summary>
        /// Gets or sets the query.
        /// </summary>
        /// <value>
        /// The query.
        /// </value>
        string Query { get; set; }

        /// <summary>
        /// Gets or sets the display member.
        /// </summary>
        /// <value>
        /// The display member.
        /// </value>
        string DisplayMember { get; set; }

        /// <summary>
        /// Gets or sets the value member.
        /// </summary>
        /// <value>
        /// The value member.
        /// </value>
        string ValueMember { get; set; }

        /// <summary>
        /// Gets or sets the visible columns.
        /// </summary>
        /// <value>
        /// The visible columns.
        /// </value>
        string VisibleColumns { get; set; }

        /// <summary>
        /// Gets or sets the display columns.
        /// </summary>
        /// <value>
        /// The display columns.
        /// </value>
        string DisplayColumns { get; set; }
    }
}
