/*
 * A persisted relation inside a report, joining a column of one named table to a column of
 * another. The relation is identified by RelationName and points back to its report through a lazy
 * reference.
 */
using Lordenix;
using ElriDex.ReportModule.Models.Interfaces;
using Lordenix.DataAwareObject;

namespace ElriDex.ReportModule.Models
{
    [TableName("_as_RPM_ReportRelations", AutoIdentityTable: false)]
    public class ReportRelations : Lordenix.DataAwareObject.DataAwareObject, IReportRelations
    {
        public ReportRelations() : base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher())
        {
        }
       
        public ReportRelations(LordenixCore core) : base(core)
        {
        }
        
        public LazyDataAware<IReportModel> Report { get; set; }

        public string RelationName { get; set; }

        public string FromTableName { get; set; }

        public string FromColumnName { get; set; }

        public string ToTableName { get; set; }

        public string ToColumnName { get; set; }
    }
}
