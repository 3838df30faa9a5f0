/*
 * Returns the default text unchanged and ignores the lookup key.
 */
namespace WorkflowManagement.BLL.Helpers 
{
    public class LocalizationHelpers 
    {
        public static string LocalizeString(string lookup, string defaultValue)
        {
            return defaultValue;
        }
    }
}
