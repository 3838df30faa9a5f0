/*
 * A persisted lookup definition: a query run under a lazily referenced database login, with
 * display and value member names and column lists that describe how its rows are shown and which
 * value is taken.
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Report;

namespace ElriDex.ReportModule.Models
{
    [TableName("_as_RPM_ReportLookup", AutoIdentityTable: false)]
    public class ReportLookup : Lordenix.DataAwareObject.DataAwareObject, IReportLookup
    {
        public ReportLookup() : base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher())
        {
        }
       
        public ReportLookup(LordenixCore core) : base(core)
        {
        }
        
        public LazyDataAware<DatareaderLogins> DbLogin { get; set; }

        public string Query { get; set; }

        public string DisplayMember { get; set; }

        public string ValueMember { get; set; }

        public string VisibleColumns { get; set; }

        public string DisplayColumns { get; set; }
    }
}
