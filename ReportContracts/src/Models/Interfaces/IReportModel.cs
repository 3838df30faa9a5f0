using Lordenix.DataAwareObject;
using ReportContracts.Enums;
using System.Collections.Generic;

namespace ReportContracts.Models.Interfaces
{
    /// <summary>
    /// A report definition, linking a data source, layouts, tasks and per-user settings.
    /// </summary>
    public interface IReportModel : IDataAwareObject, ICategorizable, IImportable
    {
        /// <summary>
        /// The report description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// The report type.
        /// </summary>
        ReportType ReportType { get; set; }

        /// <summary>
        /// The lowest level to show when logging messages that are triggered by this report.
        /// </summary>
        QueryMessageType LogLevel { get; set; }

        /// <summary>
        /// The reference to the datasource to use for this report.
        /// </summary>
        long Datasource { get; set; }

        /// <summary>
        /// Is the report unfinished
        /// </summary>
        bool Unfinished { get; set; }

        /// <summary>
        /// The parameter values
        /// </summary>
        string FilterValues { get; set; }

        /// <summary>
        /// All layouts for this report.
        /// </summary>
        [IgnoreProperty]
        IEnumerable<IReportLayout> ReportLayouts { get; }

        /// <summary>
        /// All tasks for this report.
        /// </summary>
        [IgnoreProperty]
        IEnumerable<IReportTask> ReportTasks { get; }

        /// <summary>
        /// The users default layout for this report.
        /// </summary>
        [IgnoreProperty]
        IReportUserSettings ReportUserSettings { get; set; }
    }
}
