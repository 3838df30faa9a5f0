/*
 * Persisted dashboard row in _as_RPM_ReportDashboards. CustomDashboardStorage finds rows by Name,
 * keeps the serialized dashboard XML in DashboardXML and stores the title read from that XML in
 * Title.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using ReportContracts.Models.Interfaces;

namespace ReportContracts.Models
{
    [TableName("_as_RPM_ReportDashboards")]
    public class ReportDashboard :DataAwareObject, IReportDashboard
    {
        #region Constructors
        public ReportDashboard() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public ReportDashboard(Lordenix.LordenixCore core) : base(core) { }
        #endregion

        #region Database Fields
        public string Name { get; set; }
        public string Title { get; set; }
        public string DashboardXML { get; set; }
        public long ReportingCategory { get; set; }
        #endregion
        
    }
}
