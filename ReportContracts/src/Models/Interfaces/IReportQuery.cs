using Lordenix.DataAwareObject;

namespace ReportContracts.Models.Interfaces
{
    /// <summary>
    /// One SQL query of a data source, run against a stored database login.
    /// </summary>
    public interface IReportQuery : IDataAwareObject
    {
        /// <summary>
        /// The Datasource Id
        /// </summary>
        long Datasource { get; set; }

        /// <summary>
        /// The DbLogin Id
        /// </summary>
        long DbLogin { get; set; }

        /// <summary>
        /// The QueryTableName
        /// </summary>
        string QueryTableName { get; set; }

        /// <summary>
        /// The query
        /// </summary>
        string Query { get; set; }

        /// <summary>
        /// Describe the query, like what is the goal of this query
        /// </summary>
        string QueryDescription { get; set; }

        /// <summary>
        /// Is this a main query?
        /// </summary>
        bool MainQuery { get; set; }
    }
}
