using Lordenix.DataAwareObject;
using System;

namespace ReportContracts.Models.Interfaces
{
    /// <summary>
    /// A scheduled run of one report layout, timed by a cron expression.
    /// </summary>
    public interface IReportTask : IDataAwareObject
    {
        /// <summary>
        /// The task name
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// The task description
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// The cronexpression to define the time to fire this task.
        /// </summary>
        string CronExpression { get; set; }

        /// <summary>
        /// The filter values for this task.
        /// </summary>
        string FilterValues { get; set; }

        /// <summary>
        /// The report this task belongs to.
        /// </summary>
        long Report { get; set; }

        /// <summary>
        /// The reportlayout id to use for this task.
        /// </summary>
        long ReportLayout { get; set; }

        /// <summary>
        /// The last date this taks was run
        /// </summary>
        DateTime LastRunDate { get; set; }
    }
}
