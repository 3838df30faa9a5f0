/*
 * Named module setting that can be switched on or off.
 */
using Lordenix.DataAwareObject;


namespace ElriDex
{
    public interface IModuleSettings2
    {
        string Name { get; }
        bool IsEnabled { get; set; }
    }
}
