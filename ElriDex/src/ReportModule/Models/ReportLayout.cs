/*
 * A persisted report layout: the layout content as bytes, a name and description, a saveable flag,
 * a lazy link back to its report, a template path and a macro string.
 */
using Lordenix;
using ElriDex.ReportModule.Models.Interfaces;
using Lordenix.DataAwareObject;
using Lordenix.Report;

namespace ElriDex.ReportModule.Models
{
    [TableName("_as_RPM_ReportLayout", AutoIdentityTable: false)]
    public class ReportLayout : Lordenix.DataAwareObject.DataAwareObject, IReportLayout
    {
        public ReportLayout() : base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher())
        {
        }
       
        public ReportLayout(LordenixCore core) : base(core)
        {
        }
        
        /// <summary>
        /// Starts as an empty array rather than null, so a new layout has zero bytes until content
        /// is assigned.
        /// </summary>
        public byte[] Layout { get; set; } = new byte[0];

        public string LayoutName { get; set; }

        public string LayoutDescription { get; set; }

        public bool IsSaveable { get; set; }

        public LazyDataAware<IReportModel> Report { get; set; }

        public string TemplatePath { get; set; }

        public string Macro { get; set; }
    }
}
