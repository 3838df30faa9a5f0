using Lordenix.DataAwareObject;
using System.Collections.Generic;

namespace ReportContracts.Models.Interfaces
{
    /// <summary>
    /// A data source groups queries, relations and filters for reports.
    /// </summary>
    public interface IDatasource : IDataAwareObject, IImportable, ICategorizable
    {
        /// <summary>
        /// Desribes the data source, like tables in here
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Is this datasource unfinished?
        /// </summary>
        bool Unfinished { get; set; }

        /// <summary>
        /// List with all queries that should be included in this datasource
        /// </summary>
        [IgnoreProperty]
        IEnumerable<IReportQuery> ReportQueries { get; }

        /// <summary>
        /// List with all relations that should be included in this datasource
        /// </summary>
        [IgnoreProperty]
        IEnumerable<IReportRelation> ReportRelations { get; }

        /// <summary>
        /// The filters that should be included in this datasource
        /// </summary>
        [IgnoreProperty]
        IEnumerable<IReportFilter> ReportFilters { get; }
    }
}
