/*
 * Persisted row in _as_RPM_ReportDefaultLayouts with three long values for the preview, print and
 * email defaults. ReportUserSettings holds the same three fields, alongside Report and UserID
 * values.
 */
using ReportContracts.Models.Interfaces;
using Lordenix.Report;
using Lordenix.Helpers;
using Lordenix.DataAwareObject;

namespace ReportContracts.Models
{
    [TableName("_as_RPM_ReportDefaultLayouts")]
    public class ReportDefaultLayouts : DataAwareObject, IReportDefaultLayouts
    {
        #region Constructors
        public ReportDefaultLayouts() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public ReportDefaultLayouts(Lordenix.LordenixCore core) : base(core) { }
        #endregion

        #region Database Fields
        public long DefaultPreview { get; set; }
        public long DefaultPrint { get; set; }
        public long DefaultEmail { get; set; }
        #endregion
        
    }
}
