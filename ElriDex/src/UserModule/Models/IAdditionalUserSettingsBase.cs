/*
 * Module-owned user settings, loaded by id into a settable view model.
 */
using ElriDex.Enums;

namespace ElriDex.UserModule.Models
{
    public interface IAdditionalUserSettingsBase
    {
        void Load(long ID);
        Module Module { get; }
        object ViewModel { get; set; }
    }
}
