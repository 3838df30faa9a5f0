/*
 * Persisted query row in _as_RPM_ReportQuery: query text with a table name, a description and a
 * MainQuery flag, plus long Datasource and DbLogin values. Datasource objects hold these in
 * ReportQueryList.
 */
using ReportContracts.Models.Interfaces;
using Lordenix.Report;
using Lordenix.Helpers;
using Lordenix.DataAwareObject;

namespace ReportContracts.Models
{
    [TableName("_as_RPM_ReportQuery")]
    public class ReportQuery : DataAwareObject, IReportQuery
    { 
        #region Constructors
        public ReportQuery() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public ReportQuery(Lordenix.LordenixCore core) : base(core) { }
        #endregion

        #region Database Fields
        public long Datasource { get; set; }
        public long DbLogin { get; set; }
        public string QueryTableName { get; set; }
        public string Query { get; set; }
        public string QueryDescription { get; set; }
        public bool MainQuery { get; set; }
        #endregion
    }
}
