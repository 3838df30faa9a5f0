/*
 * Persisted layout row in _as_RPM_ReportLayout: a name, a description, a saveable flag, a long
 * Report value, and string layout data and macro. ReportModel keeps its layouts in a list of
 * these.
 */
using ReportContracts.Models.Interfaces;
using Lordenix.Report;
using Lordenix.Helpers;
using Lordenix.DataAwareObject;

namespace ReportContracts.Models
{
    [TableName("_as_RPM_ReportLayout")]
    public class ReportLayout : DataAwareObject, IReportLayout
    {
        #region Constructors
        public ReportLayout() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public ReportLayout(Lordenix.LordenixCore core) : base(core) { }
        #endregion

        #region Database Fields
        public string LayoutName { get; set; }
        public string LayoutDescription { get; set; }
        public bool IsSaveable { get; set; }
        public long Report { get; set; }
        public string LayoutData { get; set; }
        public string Macro { get; set; } 
        #endregion
    }
}
