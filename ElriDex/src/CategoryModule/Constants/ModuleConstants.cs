/*
 * Holds the session key name for the selected personal list.
 */
namespace ElriDex.CategoryModule.Constants
{
    public static class ModuleConstants
    {
        public static class Sessions
        {
            public const string PersonalList = "SelectedPersonalList";
        }
    }
}
