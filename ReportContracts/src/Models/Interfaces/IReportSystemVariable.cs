/*
 * A named variable with a tag, parameter type and SQL expression; its resolved value is marked
 * IgnoreProperty.
 */
using ReportContracts.Enums;
using Lordenix.DataAwareObject;

namespace ReportContracts.Models.Interfaces
{
    public interface IReportSystemVariable
    {
        string Name { get; set; }
        string Tag { get; set; }
        ReportParameterTypes Type { get; set; }
        string SQLExpression { get; set; }
        [IgnoreProperty]
        string ResolvedValue { get; set; }
    }
}
