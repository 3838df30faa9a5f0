/*
 * Holds the update versions, runs their scripts and reports whether upgrading is required.
 */
using System.Collections.Generic;

namespace Lordenix.Helpers.Update.Interfaces
{
    public interface IUpdateManager
    {
        IList<IUpdateVersion> UpdateVersions { get; set; }

        void RunUpdateScripts();

        bool IsUpgradingRequired();
    }
}
