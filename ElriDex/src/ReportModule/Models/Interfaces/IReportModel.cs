using ElriDex.ReportModule.Enums;
using Lordenix.DataAwareObject;
using System.Collections.Generic;

namespace ElriDex.ReportModule.Models.Interfaces
{
    /// <summary>
    /// A report definition. Members marked IgnoreProperty are child collections and settings that
    /// are not mapped as columns of the report itself.
    /// </summary>
    public interface IReportModel : IDataAwareObject
    {
        /// <summary>
        /// Gets or sets the image location.
        /// </summary>
        /// <value>
        /// The image location.
        /// </value>
        string ImageLocation { get; set; }

        /// <summary>
        /// Gets or sets the report queries.
        /// </summary>
        /// <value>
        /// The report queries.
        /// </value>
        [IgnoreProperty]
        IEnumerable<IReportQuery> ReportQueries { get; set; }

        /// <summary>
        /// Gets or sets the report relations.
        /// </summary>
        /// <value>
        /// The report relations.
        /// </value>
        [IgnoreProperty]
        IEnumerable<IReportRelations> ReportRelations { get; set; }

        /// <summary>
        /// Gets or sets the report filters.
        /// </summary>
        /// <value>
        /// The report filters.
        /// </value>
        [IgnoreProperty]
        IEnumerable<IReportFilters> ReportFilters { get; set; } 

        /// <summary>
        /// Gets or sets the report layouts.
        /// </summary>
        /// <value>
        /// The report layouts.
        /// </value>
        [IgnoreProperty]
        IEnumerable<IReportLayout> ReportLayouts { get; set; }

        /// <summary>
        /// Gets or sets the name of the report.
        /// </summary>
        /// <value>
        /// The name of the report.
        /// </value>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        int Width { get; set; }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>
        /// The height.
        /// </value>
        int Height { get; set; }

        /// <summary>
        /// Gets or sets the type of the report.
        /// </summary>
        /// <value>
        /// The type of the report.
        /// </value>
        ReportType ReportType { get; set; }

        /// <summary>
        /// Gets or sets the report default layout.
        /// </summary>
        /// <value>
        /// The report default layout.
        /// </value>
        LazyDataAware<IReportDefaultLayouts> DefaultLayouts { get; set; }

        /// <summary>
        /// Gets or sets the report user settings.
        /// </summary>
        /// <value>
        /// The report user settings.
        /// </value>
        [IgnoreProperty]
        IReportUserSettings ReportUserSettings { get; set; }
    }
}
