/*
 * A filter on a datasource field, with caption, value type and a default stored as text. Lookup
 * filters also reference an IReportLookup by id and by object.
 */
using ReportContracts.Enums;
using Lordenix.DataAwareObject;

namespace ReportContracts.Models.Interfaces
{
    public interface IReportFilter : IDataAwareObject
    {
        long Datasource { get; set; }
        long Lookup { get; set; }
        string Caption { get; set; }
        string FieldName { get; set; }
        ReportParameterTypes Type { get; set; }
        ReportParameterTypes LookupValueType { get; set; }
        string DefaultValueStream { get; set; }
        bool Fixed { get; set; }
        IReportLookup ReportLookup { get; set; }
    }
}
