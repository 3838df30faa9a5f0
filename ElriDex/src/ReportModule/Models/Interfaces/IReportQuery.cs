using Lordenix.DataAwareObject;
using Lordenix.Report;

namespace ElriDex.ReportModule.Models.Interfaces
{
    /// <summary>
    /// One data query of a report. QueryTableName names its result table, and relations use that
    /// name.
    /// </summary>
    public interface IReportQuery : IDataAwareObject
    {
        /// <summary>
        /// Gets or sets the report.
        /// </summary>
        /// <value>
        /// The report.
        /// </value>
        LazyDataAware<IReportModel> Report { get; set; }

        /// <summary>
        /// Gets or sets the database login.
        /// </summary>
        /// <value>
        /// The database login.
        /// </value>
        LazyDataAware<DatareaderLogins> DbLogin { get; set; }

        /// <summary>
        /// Gets or sets the name of the query table.
        /// </summary>
        /// <value>
        /// The name of the query table.
        /// </value>
        string QueryTableName { get; set; }

        /// <summary>
        /// Gets or sets the query.
        /// </summary>
        /// <value>
        /// The query.
        /// </value>
        string Query { get; set; }

        /// <summary>
        /// Gets or sets the query description.
        /// </summary>
        /// <value>
        /// The query description.
        /// </value>
        string QueryDescription { get; set; }
    }
}
