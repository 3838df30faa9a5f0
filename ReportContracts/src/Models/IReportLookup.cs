/*
 * Lookup source contract: a query on a database login, which columns to show and return, and
 * whether multiple selection is allowed.
 */
using ReportContracts.Enums;
using Lordenix.DataAwareObject;

namespace ReportContracts.Models
{
    public interface IReportLookup : IDataAwareObject
    {
        long DbLogin { get; set; }
        string Query { get; set; }
        string DisplayMember { get; set; }
        string ValueMember { get; set; }
        string DisplayColumns { get; set; }
        ReportParameterTypes ValueType { get; set; }
        bool MultiSelect { get; set; }
    }
}
