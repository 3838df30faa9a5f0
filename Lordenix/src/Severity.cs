/*
 * Six severity levels numbered 0 to 5 in declaration order, so Critical has the highest number
 * even though it comes after Unspecified.
 */
namespace Lordenix
{
    public enum Severity
    {
        Fatal,
        Error,
        Warning,
        Note,
        Unspecified,
        Critical
    }
}
