/*
 * Levels run from UNSPECIFIED at 0 to INFO at 4. The aliases share these values, so Validation
 * equals ERROR at runtime.
 */
namespace ElriDex.Enums
{
    public enum Severity
    {
        UNSPECIFIED = 0,
        FATAL,
        ERROR,
        WARNING,
        INFO,
        Error = ERROR,
        Warning = WARNING,
        Critical = FATAL,
        IS_ERROR = ERROR,
        Block = ERROR,
        Exception = ERROR,
        Validation = ERROR,
    }
}
