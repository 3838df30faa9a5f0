/*
 * Brings the database up to the newest registered update version and records progress in the
 * settings table. RunUpdateScripts loads the stored database version, runs every IUpdateVersion
 * with a higher DatabaseVersion in ascending order, and then saves the new version.
 * IsUpgradingRequired compares the same stored value with the highest registered version.
 * ModelCoreProviderHelper.CoreFetcher must be set before either method is called, because settings
 * and logging reach the core through it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Lordenix.Helpers.Update.Interfaces;
using Lordenix.Helpers.Update.Models;

namespace Lordenix.Helpers.Update.Implementations {
    [ExcludeFromCodeCoverage]
    public class UpdateManager : IUpdateManager {
        #region Properties

        public IList<IUpdateVersion> UpdateVersions { get; set; }

        #endregion Properties

        #region Public methodes

        public void RunUpdateScripts() {
            if (NoVersionsDefined())
            {
                return;
            }

            var updateManagerSettings = new UpdateManagerSettings();
            updateManagerSettings.Load();

            var orderedUpdateVersions = UpdateVersions.OrderBy(v => v.DatabaseVersion);
            IUpdateVersion lastAppliedVersion = null;
            foreach (var version in orderedUpdateVersions)
            {
                // Versions at or below the stored one count as applied; with stored 2 and versions
                // 1 to 4, only 3 and then 4 run.
                if (version.DatabaseVersion <= updateManagerSettings.DatabaseVersion)
                {
                    continue;
                }

                try
                {
                    version.RunUpdateScripts();
                    lastAppliedVersion = version;
                    ModelCoreProviderHelper.CoreFetcher().LogManager.Write($"Upgrade to database version: {version.DatabaseVersion} and app version: {version.ApplicationVersion} succesfully completed", "Upgrade succesvol");
                }
                catch (Exception e)
                {
                    ModelCoreProviderHelper.CoreFetcher().LogManager.Write($"Error during upgrade scripts to database version: {version.DatabaseVersion} and Applicationversion: {version.ApplicationVersion}", "Upgrade error");
                    ModelCoreProviderHelper.CoreFetcher().LogManager.Write(e, "Upgrade error");
                    // Stops on the first failure and stores the last version that completed in
                    // this run, so the versions that already ran are not run again next time.
                    if (lastAppliedVersion != null)
                    {
                        updateManagerSettings.DatabaseVersion = lastAppliedVersion.DatabaseVersion;
                        updateManagerSettings.ApplicationVersion = lastAppliedVersion.ApplicationVersion;
                        updateManagerSettings.Save();
                    }
                    // If the first pending version fails, nothing is saved, so a failing version 3
                    // leaves the stored 2 in place and later versions are not tried.
                    return;
                }
            }

            // Reached when every pending version succeeded, and also when none was pending. It
            // stores the highest DatabaseVersion and that version's ApplicationVersion; on ties,
            // the first in list order wins.
            updateManagerSettings.DatabaseVersion = UpdateVersions.Max(v => v.DatabaseVersion);
            updateManagerSettings.ApplicationVersion = UpdateVersions.OrderByDescending(v => v.DatabaseVersion).
                Select(s => s.ApplicationVersion).FirstOrDefault();
            updateManagerSettings.Save();
        }

        public bool IsUpgradingRequired() {
            if (NoVersionsDefined())
            {
                return false;
            }

            var updateManagerSettings = new UpdateManagerSettings();
            updateManagerSettings.Load();

            // Stays true while any registered version exceeds the stored one; with no stored row,
            // DatabaseVersion keeps its default 0.
            return updateManagerSettings.DatabaseVersion < UpdateVersions.Max(v => v.DatabaseVersion);
        }

        #endregion Public methodes

        #region Private methodes

        private bool NoVersionsDefined() {
            return UpdateVersions == null || !UpdateVersions.Any();
        }

        #endregion Private methodes
    }
}
