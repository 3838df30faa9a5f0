/*
 * A persisted filter definition for a report. It links to its report and a lookup, places the
 * filter by tab, group, caption and order number, and binds a field name with a parameter type.
 * Its default value is stored as raw bytes.
 */
using Lordenix;
using ElriDex.ReportModule.Models.Interfaces;
using Lordenix.DataAwareObject;
using Lordenix.Report;
using ElriDex.ReportModule.Enums;

namespace ElriDex.ReportModule.Models
{
    [TableName("_as_RPM_ReportFilters", AutoIdentityTable: false)]
    public class ReportFilters : Lordenix.DataAwareObject.DataAwareObject, IReportFilters
    {
        public ReportFilters() : base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher())
        {
        }
       
        public ReportFilters(LordenixCore core) : base(core)
        {
        }
        
        public LazyDataAware<IReportModel> Report { get; set; }

        public LazyDataAware<IReportLookup> Lookup { get; set; }

        /// <summary>
        /// Unlike the other members, it carries IgnoreProperty, so the data layer is told to skip
        /// it; it sits beside the lazily loaded Lookup reference.
        /// </summary>
        [IgnoreProperty]
        public long LookupId { get; set; }

        public string Tab { get; set; }

        public string GroupName { get; set; }

        public string Caption { get; set; }

        public int OrderNumber { get; set; }

        public string FieldName { get; set; }

        public ReportParameterTypes Type { get; set; }

        public byte[] DefaultValueStream { get; set; }
    }
}
