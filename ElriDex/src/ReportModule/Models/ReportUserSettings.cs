/*
 * Per-user choices of preview, print and email layouts for a report. It mirrors
 * ReportDefaultLayouts but adds a lazy report reference and the UserID it applies to.
 */
using Lordenix;
using ElriDex.ReportModule.Models.Interfaces;
using Lordenix.DataAwareObject;
using Lordenix.Report;

namespace ElriDex.ReportModule.Models
{
    [TableName("_as_RPM_ReportUserSettings", AutoIdentityTable: false)]
    public class ReportUserSettings : Lordenix.DataAwareObject.DataAwareObject, IReportUserSettings
    {
        public ReportUserSettings() : base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher())
        {
        }
       
        public ReportUserSettings(LordenixCore core) : base(core)
        {
        }
        
        public LazyDataAware<IReportModel> Report { get; set; }

        public LazyDataAware<IReportLayout> DefaultPreview { get; set; }

        public LazyDataAware<IReportLayout> DefaultPrint { get; set; }

        public LazyDataAware<IReportLayout> DefaultEmail { get; set; }

        public long UserID { get; set; }
    }
}
