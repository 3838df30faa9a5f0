/*
 * Persisted category row with a name and a description. Datasource, ReportDashboard and
 * ReportModel each hold a long ReportingCategory value, and both constructors hand a LordenixCore
 * to DataAwareObject.
 */
using Lordenix.DataAwareObject;
using ReportContracts.Models.Interfaces;
using Lordenix.Helpers;

namespace ReportContracts.Models
{
    /// <summary>
    /// Group reporting tables into categories
    /// </summary>
    [TableName("_as_RPM_ReportingCategory")]
    public class ReportingCategory : DataAwareObject, IReportingCategory
    {
        #region Constructors
        public ReportingCategory() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public ReportingCategory(Lordenix.LordenixCore core) : base(core) { }
        #endregion

        #region Database Fields
        public string Name { get; set; }
        public string Description { get; set; }
        #endregion
        
    }
}
