/*
 * A persisted record, mapped to its own table, that links up to three lazily loaded report layouts
 * to use as defaults for preview, print and email. The parameterless constructor takes its core
 * from the shared provider; the other constructor receives one explicitly.
 */
using Lordenix;
using ElriDex.ReportModule.Models.Interfaces;
using Lordenix.DataAwareObject;

namespace ElriDex.ReportModule.Models
{
    [TableName("_as_RPM_ReportDefaultLayouts", AutoIdentityTable: false)]
    public class ReportDefaultLayouts : Lordenix.DataAwareObject.DataAwareObject, IReportDefaultLayouts
    {
        public ReportDefaultLayouts() : base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher())
        {
        }
       
        public ReportDefaultLayouts(LordenixCore core) : base(core)
        {
        }
        
        public LazyDataAware<IReportLayout> DefaultPreview { get; set; }

        public LazyDataAware<IReportLayout> DefaultPrint { get; set; }

        public LazyDataAware<IReportLayout> DefaultEmail { get; set; }
    }
}
