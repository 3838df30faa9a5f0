/*
 * Report kinds numbered 1 to 3, leaving the default zero without a name.
 */
namespace ElriDex.ReportModule.Enums
{
    public enum ReportType
    {
        ReportDesigner = 1,
        BIC = 2,
        PDF = 3
    }
}
