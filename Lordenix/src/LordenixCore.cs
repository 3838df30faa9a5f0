using System;
using Lordenix.Net.Email;
using Lordenix.Data.Databases;
using Lordenix.Security.UserManagement;
using Lordenix.Models;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using Lordenix.DataAwareObject;
using Lordenix.Data.Databases.MSSQL;
using System.Data.SqlClient;
using System.Data.Entity.Core.EntityClient;
using System.Windows.Forms;
using Lordenix.Data.Resources;
using Lordenix.Data.Logging.Interfaces;
using Lordenix.Helpers.Update.Interfaces;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Windows;

namespace Lordenix
{
    /// <summary>
    /// Clas for Lordenix Applications
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class LordenixCore : IDisposable
    {
        /// <summary>
        /// Chooses how per-user settings are separated; the default value (zero) is
        /// StorePerDifferentSystemAccount, so a new core uses it unless set.
        /// </summary>
        public enum UserSettingsMode
        {
            StorePerDifferentSystemAccount,
            SharedBetweenSystemAccounts,
            StorePerDifferentLordenixUser
        }

        /// <summary>
        /// Application wide Email Manager Class
        /// </summary>
        public IEmailManager Email { get; set; }
        /// <summary>
        /// Application wide DataBase Class
        /// </summary>
        public IDatabaseObject Database { get; set; }
        /// <summary>
        /// Application wide Dialog Manager. All Dialogs shown should be bound here for simplicity.
        /// </summary>
        public IQuickDialog Dialogs { get; set; }
        /// <summary>
        /// Current logged in Lordenix User
        /// </summary>
        public IUser CurrentUser { get; set; }
        /// <summary>
        /// Core object where resources are stored
        /// </summary>
        public IResourceManager Resources { get; set; }
        /// <summary>
        /// Form for downloading files
        /// </summary>
        public Form DownloadManager { get; set; }
        /// <summary>
        /// Form for uploading files
        /// </summary>
        public Form UploadManager { get; set; }
        /// <summary>
        /// Application Name
        /// </summary>
        public string ApplicationName { get; set; }
        /// <summary>
        /// Can a form or Dialog be shown or not?
        /// </summary>
        public bool CanShowForms { get; set; }
        /// <summary>
        /// Type of folder to be used in settings
        /// PerSystemAccount - default - store per system user account.
        /// SharedBetweenSystemAccounts - same person using different user accounts get same settings.
        /// StorePerDifferentLordenixUser - same user account uses different lordenix usernames will have different settings.
        /// </summary>
        public UserSettingsMode UserSettingMode { get; set; }
        /// <summary>
        /// Progress bar for methods that need to notify the user of their progress.
        /// </summary>
        public IProgressBar ProgressBar { get; set; }
        /// <summary>
        /// For methods that need to notify the user of their progress.
        /// </summary>
        public ILoadingBar LoadingBar { get; set; }

        /// <summary>
        /// Manager handling logging operations
        /// </summary>
        public ILogManager LogManager { get; set; }
        /// <summary>
        /// Manager for updates
        /// </summary>
        public IUpdateManager UpdateManager { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public LordenixCore(string applicationName)
        {
            // Only the name, logging and updates are set up here; every other service starts null
            // and must be assigned by the host before use.
            ApplicationName = applicationName;
            // Logging is created first so it exists even when no database or user has been
            // configured.
            LogManager = new Data.Logging.LogManager(new Data.Logging.LogManagerSettings());
            UpdateManager = new Helpers.Update.Implementations.UpdateManager();
        }

        /// <summary>
        /// Dispose the database
        /// </summary>
        public void Dispose()
        {
            // Database is the only member released here; the forms, managers and other services
            // are left for their owners to dispose.
            if (Database != null)
                Database.Dispose();
        }
    }
}
