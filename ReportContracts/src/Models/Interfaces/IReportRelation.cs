/*
 * A named parent-child link between two tables of a datasource, joined on one column from each
 * side.
 */
using ReportContracts.Enums;
using Lordenix.DataAwareObject;

namespace ReportContracts.Models.Interfaces
{
    public interface IReportRelation : IDataAwareObject
    {
        long Datasource { get; set; }
        string RelationName { get; set; }
        string ParentTableName { get; set; }
        string ParentColumnName { get; set; }
        string ChildTableName { get; set; }
        string ChildColumnName { get; set; }
    }
}
