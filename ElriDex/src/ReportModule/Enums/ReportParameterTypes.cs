/*
 * Kinds of report filter parameter, numbered 1 to 5; zero is unnamed.
 */
namespace ElriDex.ReportModule.Enums
{
    public enum ReportParameterTypes
    {
        Text = 1,
        Date = 2,
        Boolean = 3,
        Number = 4,
        Lookup = 5
    }
}
