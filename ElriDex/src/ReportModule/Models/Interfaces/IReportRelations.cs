using Lordenix.DataAwareObject;

namespace ElriDex.ReportModule.Models.Interfaces
{
    /// <summary>
    /// Joins two query result tables of the same report, column to column, for example
    /// FromTableName.FromColumnName to ToTableName.ToColumnName.
    /// </summary>
    public interface IReportRelations : IDataAwareObject
    {
        /// <summary>
        /// Gets or sets the report.
        /// </summary>
        /// <value>
        /// The report.
        /// </value>
        LazyDataAware<IReportModel> Report { get; set; }

        /// <summary>
        /// Gets or sets the name of the relation.
        /// </summary>
        /// <value>
        /// The name of the relation.
        /// </value>
        string RelationName { get; set; }

        /// <summary>
        /// Gets or sets the name of the from table.
        /// </summary>
        /// <value>
        /// The name of the from table.
        /// </value>
        string FromTableName { get; set; }

        /// <summary>
        /// Gets or sets the name of the from column.
        /// </summary>
        /// <value>
        /// The name of the from column.
        /// </value>
        string FromColumnName { get; set; }

        /// <summary>
        /// Gets or sets the name of the table.
        /// </summary>
        /// <value>
        /// The name of the table.
        /// </value>
        string ToTableName { get; set; }

        /// <summary>
        /// Gets or sets the name of the column.
        /// </summary>
        /// <value>
        /// The name of the column.
        /// </value>
        string ToColumnName { get; set; }
    }
}
