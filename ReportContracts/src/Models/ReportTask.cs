/*
 * Persisted task row in _as_RPM_ReportTask tying a cron expression and filter values to long
 * Report and ReportLayout values, with run dates, a last run log and a SendIfEmpty flag.
 * ReportModel holds these in ReportTaskList.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using ReportContracts.Models.Interfaces;
using System;

namespace ReportContracts.Models
{
    [TableName("_as_RPM_ReportTask")]
    public class ReportTask : DataAwareObject, IReportTask
    {
        #region Constructors
        public ReportTask() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public ReportTask(Lordenix.LordenixCore core) : base(core) { }
        #endregion

        #region Database Fields
        public string Name { get; set; }
        public string Description { get; set; }
        public string CronExpression { get; set; }
        public string FilterValues { get; set; }
        public long Report { get; set; }
        public long ReportLayout { get; set; }
        /// <summary>
        /// Both DateTime fields are non-nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime LastRunDate { get; set; }
        public bool SendIfEmpty { get; set; }
        public DateTime NextRunDate { get; set; }
        public string LastRunLog { get; set; }
        #endregion
    }
}
