/*
 * Persisted relation row in _as_RPM_ReportRelations. It names a relation and the parent and child
 * table and column it links, and holds a long Datasource value. Datasource objects hold these in
 * ReportRelationList.
 */
using ReportContracts.Models.Interfaces;
using Lordenix.Report;
using Lordenix.Helpers;
using Lordenix.DataAwareObject;

namespace ReportContracts.Models
{
    [TableName("_as_RPM_ReportRelations")]
    public class ReportRelation : DataAwareObject, IReportRelation
    {
        #region Constructors
        public ReportRelation() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public ReportRelation(Lordenix.LordenixCore core) : base(core) { }
        #endregion

        #region Database Fields
        public long Datasource { get; set; }
        public string RelationName { get; set; }
        public string ParentTableName { get; set; }
        public string ParentColumnName { get; set; }
        public string ChildTableName { get; set; }
        public string ChildColumnName { get; set; }
        #endregion
    }
}
