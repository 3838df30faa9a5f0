/*
 * Persists the update state as name/value rows in one SQL table. Each public property not marked
 * IgnoreProperty becomes a row whose Name is the property name and whose Value holds its data.
 * Construction makes sure the table exists, Save replaces all rows in one batch, and Load copies
 * matching rows back onto the properties. All database work goes through Core, which is the given
 * LordenixCore or, when none was set, the one that ModelCoreProviderHelper.CoreFetcher returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Lordenix.DataAwareObject;

namespace Lordenix.Helpers.Update.Models {
    public class UpdateManagerSettings {
        #region public const properties

        public const string TableName = "_as_USM_UpdateManagerSettings";

        #endregion

        #region Fields

        private LordenixCore core;

        #endregion

        #region Properties
        [IgnoreProperty]
        public LordenixCore Core {
            get {
                // Falls back to the fetcher on every read without caching it, so CoreFetcher must
                // be assigned before the parameterless constructor runs InitTable.
                if (core == null)
                {
                    return ModelCoreProviderHelper.CoreFetcher();
                }

                return core;
            }
            set => core = value;
        }

        public int DatabaseVersion { get; set; }

        public string ApplicationVersion { get; set; }

        #endregion Properties

        #region Constructor
        public UpdateManagerSettings() {
            this.InitTable();
        }

        public UpdateManagerSettings(LordenixCore core) {
            // Core is set before InitTable so that the table check runs on the given core.
            this.Core = core;
            this.InitTable();
        }

        #endregion Constructor

        #region PublicMethodes

        public void Save() {
            var stringBuilder = new StringBuilder();

            const string insertTemplate = "insert into _as_USM_UpdateManagerSettings (Name, Value) VALUES ({0}, {1});";
            var properties = GetType().GetProperties()
                .Where(prop => !prop.GetCustomAttributes(typeof(IgnorePropertyAttribute), false).Any());
            var parameters = new Dictionary<string, object>();
            // The delete runs first in the same batch, so only the rows written below remain
            // afterwards.
            stringBuilder.AppendLine("delete from _as_USM_UpdateManagerSettings;");

            foreach (var prop in properties)
            {
                // For example, DatabaseVersion 3 adds an insert whose @DatabaseVersion is
                // "DatabaseVersion" and whose @DatabaseVersionData is 3.
                var nameKey = "@" + prop.Name;
                var valueKey = "@" + prop.Name + "Data";
                var value = prop.GetValue(this, null);

                // A null property, such as an unset ApplicationVersion, gets no row, and Load then
                // leaves it untouched.
                if (value == null)
                {
                    continue;
                }

                stringBuilder.AppendFormat(insertTemplate, nameKey, valueKey);
                stringBuilder.Append(Environment.NewLine);
                parameters.Add(nameKey, prop.Name);
                if (value.GetType().IsEnum)
                {
                    // Enums are stored as their integer value, which Load turns back into the enum
                    // with Enum.ToObject.
                    parameters.Add(valueKey, (int)value);
                }
                else
                {
                    parameters.Add(valueKey, value);
                }
            }

            Core.Database.Run(stringBuilder.ToString(), parameters);
        }

        public void Load() {
            const string sql = "select * from _as_USM_UpdateManagerSettings";

            var dt = Core.Database.FillTable(sql);
            var properties = GetType().GetProperties();
            foreach (var row in dt.Rows)
            {
                var rowValue = ((System.Data.DataRow)row)["Value"];
                var dbName = ((System.Data.DataRow)row).Field<string>("Name");
                // Names match case-insensitively, and rows with no matching property are ignored.
                var prop = properties.FirstOrDefault(p => string.Compare(p.Name, dbName, StringComparison.OrdinalIgnoreCase) == 0);
                if (prop == null)
                {
                    continue;
                }
                try
                {
                    if (prop.PropertyType.IsEnum)
                    {
                        var value = 0;
                        // Text that does not parse leaves value at 0.
                        int.TryParse(rowValue.ToString(), out value);
                        prop.SetValue(this, Enum.ToObject(prop.PropertyType, value), null);
                    }else if (prop.PropertyType == typeof(bool) || prop.PropertyType == typeof(bool?))
                    {
                        // Only the text "1" yields true.
                        prop.SetValue(this, rowValue.ToString() == "1", null);
                    }
                    else
                    {
                        // Value arrives from the VARCHAR column, so "3" becomes int 3; a failed
                        // conversion is swallowed and the property keeps its current value.
                        prop.SetValue(this, Convert.ChangeType(rowValue, prop.PropertyType), null);
                    }
                }
                catch
                {
                }
            }
        }

        private void InitTable() {
            string sql = "SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = '_as_USM_UpdateManagerSettings'";
            // Runs on each construction, and creates the table only when INFORMATION_SCHEMA lists
            // no table with that name.
            var dt = Core.Database.FillTable(sql);
            if (dt.Rows.Count == 0)
            {
                sql = "\r\nCreate table _as_USM_UpdateManagerSettings\r\n(\r\n\tName VARCHAR(255),\r\n\tValue VARCHAR(2000)\r\n)\r\n";
                Core.Database.Run(sql);
            }
        }

        #endregion PublicMethodes
    }
}
