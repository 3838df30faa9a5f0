/*
 * A persisted query belonging to a report. It is run under a lazily referenced database login, and
 * its result is named by QueryTableName. ReportRelations refers to tables by name through their
 * from and to table names.
 */
using Lordenix;
using ElriDex.ReportModule.Models.Interfaces;
using Lordenix.DataAwareObject;
using Lordenix.Report;

namespace ElriDex.ReportModule.Models
{
    [TableName("_as_RPM_ReportQuery", AutoIdentityTable: false)]
    public class ReportQuery : Lordenix.DataAwareObject.DataAwareObject, IReportQuery
    {
        public ReportQuery() : base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher())
        {
        }
       
        public ReportQuery(LordenixCore core) : base(core)
        {
        }
        
        public LazyDataAware<IReportModel> Report { get; set; }

        public LazyDataAware<DatareaderLogins> DbLogin { get; set; }
        
        public string QueryTableName { get; set; }

        public string Query { get; set; }

        public string QueryDescription { get; set; }
    }
}
