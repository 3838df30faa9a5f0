/*
 * Extends user settings with a partial view and string-returning view hooks.
 */
namespace ElriDex.UserModule.Models
{
    public interface IAdditionalUserSettings : IAdditionalUserSettingsBase
    {
        string PartialView { get; }
        string JavaScriptFunction();
        string LoadingText();
        string Async();
        string ExtraRootView();
    }
}
