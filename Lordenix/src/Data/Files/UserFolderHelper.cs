/*
 * Picks the settings folder from core.UserSettingMode: roaming AppData for each system account,
 * machine-wide CommonApplicationData shared by all accounts, or that shared folder with a further
 * subfolder named after the current application user's DisplayName. Every path is under a folder
 * named after the application and ends with a backslash. A mode matching none of the three cases
 * gives null.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Lordenix.Data.Files
{
    public static class UserFolderHelper
    {
        public static string GetUserFolder(LordenixCore core)
        {
            var mode = core.UserSettingMode;

            switch (mode)
            {
                case (LordenixCore.UserSettingsMode.StorePerDifferentSystemAccount):
                    {
                        return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                            + "\\" + core.ApplicationName + "\\";
                    }

                case (LordenixCore.UserSettingsMode.SharedBetweenSystemAccounts):
                    {
                        return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                            + "\\" + core.ApplicationName + "\\";
                    }

                case (LordenixCore.UserSettingsMode.StorePerDifferentLordenixUser):
                    {
                        string ret = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

                        // The display name becomes a folder name as it is, so two users with the
                        // same DisplayName share one folder.
                        ret += "\\" + core.ApplicationName + "\\" + core.CurrentUser.DisplayName + "\\";

                        return ret;
                    }
            }

            return null;
        }
    }
}
