/*
 * Settings object for the report module, built on DataAwareSettingsObject and passing its core and
 * an empty string to the base. SetInitialData loads the stored values, fills in defaults for any
 * that are blank and saves the result. Callers should therefore run it before relying on the
 * properties.
 */
using Lordenix.DataAwareObject.SettingsObject;
using Lordenix.Helpers;
using System;
using System.IO;
using System.Web;
using net = System.Net;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ReportContracts.Models
{
    /// <summary>
    /// Model for report settings
    /// </summary>
    public class ReportSettings : DataAwareSettingsObject
    {
        #region Constructors
        public ReportSettings() : base(ModelCoreProviderHelper.CoreFetcher(), "") { }
        public ReportSettings(Lordenix.LordenixCore core) : base(core, "") { }
        #endregion

        #region ReportModule setting fields
        public string LayoutEditorDownloadLocation { get; set; }
        public string DaysToDeleteUnfinished { get; set; }
        public double DaysToDeleteUnfinishedNumeric { get { return Convert.ToDouble(this.DaysToDeleteUnfinished); } }
        public string HomeDashboard { get; set; }
        #endregion

        #region MiscMethods
        /// <summary>
        /// populates the report settings class instance with the proper data from the DB
        /// </summary>
        public void SetInitialData()
        {
            this.Load();

            // Whitespace-only values get the default too, not just null or empty ones; the same
            // applies to the two checks below.
            if (string.IsNullOrWhiteSpace(this.LayoutEditorDownloadLocation))
            {
                this.LayoutEditorDownloadLocation = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "modules\\ReportModule\\ReportDesigner.msi"); 
            }
            if (string.IsNullOrWhiteSpace(this.DaysToDeleteUnfinished))
            {
                this.DaysToDeleteUnfinished = Convert.ToString(90);
            }
            if (string.IsNullOrWhiteSpace(this.HomeDashboard))
            {
                // An empty Dictionary<long, string> serializes to {}.
                this.HomeDashboard = JsonConvert.SerializeObject(new Dictionary<Int64, string>());
            }

            this.Save();
        }
        #endregion
    }
}
