using System.Collections.Generic;

namespace ReportContracts.Models.Interfaces
{
    /// <summary>
    /// Provides data for the base report initiation tool, which can create report generation settings based on different data sources
    /// </summary>
    public interface IReportInitializationModel
    {
        /// <summary>
        /// The report model
        /// </summary>
        IReportModel ReportModel { get; }

        /// <summary>
        /// The datasource model
        /// </summary>
        IDatasource Datasource { get; }

        /// <summary>
        /// The additional database names
        /// </summary>
        IEnumerable<string> AdditionalDatabaseNameAccess { get; }
    }
}
