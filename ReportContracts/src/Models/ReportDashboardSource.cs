/*
 * Persisted dashboard data source row. CustomDataSourceStorage uses Name as the data source ID and
 * loads DatasourceXML into a DashboardSqlDataSource.
 */
using ReportContracts.Models.Interfaces;
using System.Xml.Serialization;
using Lordenix.Helpers;
using Lordenix.DataAwareObject;

namespace ReportContracts.Models
{
    [TableName("_as_RPM_ReportDashboardSources")]
    public class ReportDashboardSource : DataAwareObject, IReportDashboardSource
    {
        #region Constructors
        public ReportDashboardSource() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public ReportDashboardSource(Lordenix.LordenixCore core) : base(core) { }
        #endregion

        #region Database Fields
        public string Name { get; set; }
        /// <summary>
        /// Must parse as XML with a root element, because GetDataSource passes doc.Root to
        /// LoadFromXml.
        /// </summary>
        public string DatasourceXML { get; set; }
        #endregion
    }
}
