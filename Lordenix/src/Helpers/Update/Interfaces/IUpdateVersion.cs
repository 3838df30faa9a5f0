/*
 * Declares an application version, a database version and a method that runs update scripts.
 */
namespace Lordenix.Helpers.Update.Interfaces
{
    public interface IUpdateVersion
    {
        string ApplicationVersion { get; }

        int DatabaseVersion { get; }

        void RunUpdateScripts();
    }
}
