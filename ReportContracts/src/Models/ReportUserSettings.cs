/*
 * Persisted row in _as_RPM_ReportUserSettings with long Report and UserID values and the same
 * three default fields as ReportDefaultLayouts. ReportModel exposes one through its
 * ReportUserSettings property.
 */
using ReportContracts.Models.Interfaces;
using Lordenix.Report;
using Lordenix.Helpers;
using Lordenix.DataAwareObject;

namespace ReportContracts.Models
{
    [TableName("_as_RPM_ReportUserSettings")]
    public class ReportUserSettings : DataAwareObject, IReportUserSettings
    {
        #region Constructors
        public ReportUserSettings() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public ReportUserSettings(Lordenix.LordenixCore core) : base(core) { }
        #endregion

        #region Database Fields
        public long Report { get; set; }
        public long DefaultPreview { get; set; }
        public long DefaultPrint { get; set; }
        public long DefaultEmail { get; set; }
        public long UserID { get; set; }
        #endregion
        
    }
}
