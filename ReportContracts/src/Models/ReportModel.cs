/*
 * Persisted report definition in _as_RPM_ReportModel, holding scalar fields, lists of ReportLayout
 * and ReportTask objects, and an IReportUserSettings reference. The interface properties expose
 * the lists through Cast, so enumerating them shows the lists' current content. Both constructors
 * pass a LordenixCore on to DataAwareObject.
 */
using System.Collections.Generic;
using ReportContracts.Models.Interfaces;
using System.Linq;
using System;
using System.Data;
using Lordenix.Report;
using Lordenix.Helpers;
using Lordenix.DataAwareObject;
using ReportContracts.Enums;

namespace ReportContracts.Models
{
    [TableName("_as_RPM_ReportModel")]
    public class ReportModel : DataAwareObject, IReportModel
    {
        #region Constructors
        public ReportModel() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public ReportModel(Lordenix.LordenixCore core) : base(core) { }
        #endregion

        #region Database Fields
        public string Name { get; set; }
        public string Description { get; set; }
        public ReportType ReportType { get; set; }
        public long Datasource { get; set; }
        public long ReportingCategory { get; set; }
        public bool Unfinished { get; set; }
        /// <summary>
        /// The initializer sets Warning on every newly constructed model.
        /// </summary>
        public ReportContracts.Enums.QueryMessageType LogLevel { get; set; } = QueryMessageType.Warning;
        public Guid ExportGuid { get; set; }
        public string FilterValues { get; set; }
        #endregion
        
        #region Lists
        [IgnoreProperty]
        public List<ReportLayout> ReportLayoutList { get; set; } = new List<ReportLayout>();
        [IgnoreProperty]
        public List<ReportTask> ReportTaskList { get; set; } = new List<ReportTask>();
        #endregion

        #region IReportModel implementation
        #region IReportModel lists
        [IgnoreProperty]
        public IEnumerable<IReportLayout> ReportLayouts
        {
            get { return ReportLayoutList.Cast<IReportLayout>(); }
        }
        [IgnoreProperty]
        public IEnumerable<IReportTask> ReportTasks
        {
            get { return ReportTaskList.Cast<IReportTask>(); }
        }
        #endregion

        #region IReportModel methods
        [IgnoreProperty]
        public IReportUserSettings ReportUserSettings { get; set; }

        /// <summary>
        /// This is a separate property from ReportingCategory above, and it carries no
        /// IgnoreProperty attribute.
        /// </summary>
        public long ReportCategory { get; set; }

        #endregion
        #endregion
    }
}
