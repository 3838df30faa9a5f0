/*
 * Report kinds, parameter value types and message severities used by the report models.
 */
namespace ReportContracts.Enums
{
    public enum ReportType
    {
        PDF = 1,
        BIC = 2,
        DataGrid = 3,
        PivotGrid = 4
    }

    public enum ReportParameterTypes
    {
        Text = 1,
        Date = 2,
        Boolean = 3,
        Number = 4,
        Lookup = 5,
        MultiLookup = 6
    }

    public enum QueryMessageType
    {
        /// <summary>
        /// Implicit values run Info 0, Warning 1, Error 2.
        /// </summary>
        Info,
        Warning,
        Error
    }
}
