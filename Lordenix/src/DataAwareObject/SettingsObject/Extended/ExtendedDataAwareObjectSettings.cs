/*
 * Adds extra key columns to the settings table so that one table can hold separate sets of
 * settings, one per combination of column values. The column types given at construction are
 * appended to the base mapping. Each Load or Save takes a dictionary of values for those columns;
 * the container keeps it and merges it into both the where clause and the saved row. The
 * parameterless Load and Save are blocked. DataAwareExtendedSettingsObject plugs this container
 * into the reflection-based property copying of its base class.
 */
using Lordenix.Data.Databases.DatabaseCreation;
using Lordenix.Helpers.Extentions;
using System;
using System.Collections.Generic;

namespace Lordenix.DataAwareObject.SettingsObject.Extended
{
    public class DataAwareExtendedSettingsContainer : DataAwareObjectSettingsContainer
    {
        private Dictionary<string, Type> Columns { get; }
        /// <summary>
        /// Assigned by every Load or Save call and read by GetWhereClause and GetSaveParameters. It
        /// is null until the first of these calls.
        /// </summary>
        private Dictionary<string, object> ColumnParameters { get; set; }

        public DataAwareExtendedSettingsContainer(Dictionary<string, Type> columns, LordenixCore core, string settingsName)
            : base(core, settingsName)
        {
            this.Columns = columns;
        }

        protected override TableMapper GetTableMapping()
        {
            var mapper = base.GetTableMapping();

            foreach (var c in Columns)
            {
                // Extra columns carry only a type and a name; their rules keep the ColumnMapper
                // defaults.
                mapper.Columns.Add(new ColumnMapper
                {
                    DataType = c.Value,
                    Name = c.Key
                });
            }

            return mapper;
        }

        [Obsolete("This call is not supported, use Load(columnParameters) instead")]
        public override void Load()
        {
            throw new NotSupportedException("This call is not supported, use Load(columnParameters) instead");
        }

        [Obsolete("This call is not supported, use Save(columnParameters) instead")]
        public override void Save()
        {
            throw new NotSupportedException("This call is not supported, use Save(columnParameters) instead");
        }

        public virtual void Load(Dictionary<string, object> columnParameters)
        {
            this.ColumnParameters = columnParameters;
            // Must be assigned before base.Load, which reads it through GetWhereClause. For
            // example, {"UserId": 5} loads only the rows that match UserId 5.
            base.Load();
        }

        public virtual void Save(Dictionary<string, object> columnParameters)
        {
            this.ColumnParameters = columnParameters;
            base.Save();
        }

        protected override Dictionary<string, object> GetSaveParameters(DataAwareObjectSettingsElement settingsElement)
        {
            // The saved row includes the key columns, so an inserted row carries them and matches
            // the same filter on the next load.
            var parameters = base.GetSaveParameters(settingsElement);
            parameters.AddRange(this.ColumnParameters);
            return parameters;
        }

        protected override Dictionary<string, object> GetWhereClause()
        {
            var whereClause = base.GetWhereClause();

            // A key named "Name" collides with the name filter that Save adds afterwards, and that
            // duplicate Add throws ArgumentException.
            foreach (var item in this.ColumnParameters)
            {
                whereClause.Add(item.Key, item.Value);
            }
            return whereClause;
        }
    }

    public class DataAwareExtendedSettingsObject : DataAwareSettingsObject
    {
        private Dictionary<string, Type> Columns { get; set; }

        /// <summary>
        /// A typed view of the base Elements; the constructor stores an extended container there.
        /// </summary>
        protected DataAwareExtendedSettingsContainer ElementContainer => this.Elements as DataAwareExtendedSettingsContainer;

        /// <summary>
        /// Uses the protected parameterless base constructor, so it repeats the core check, the
        /// default naming and the Initialize call itself.
        /// </summary>
        public DataAwareExtendedSettingsObject(
            Dictionary<string, Type> columns,
            LordenixCore core = null,
            string settingsName = ""
            )
        {
            if (core == null)
            {
                throw new NotImplementedException("MEF load was not configured.");
            }

            if (string.IsNullOrWhiteSpace(settingsName))
            {
                settingsName = "_as_" + core.ApplicationName.Replace(" ", "_") + "_ExtendedSettings";
            }

            this.Columns = columns;
            this.Elements = new DataAwareExtendedSettingsContainer(this.Columns, core, settingsName);
            // Initialize runs after Columns is assigned, because GetTableMapping needs the extra
            // columns to create the table.
            this.Elements.Initialize();
        }

        [Obsolete("This call is not supported, use Load(columnParameters) instead")]
        public override void Load()
        {
            throw new NotSupportedException("This call is not supported, use Load(columnParameters) instead");
        }

        [Obsolete("This call is not supported, use Save(columnParameters) instead")]
        public override void Save()
        {
            throw new NotSupportedException("This call is not supported, use Save(columnParameters) instead");
        }

        public virtual void Load(Dictionary<string, object> columnParameters)
        {
            // Elements are reloaded for the given column values before any property is assigned
            // from them.
            this.ElementContainer.Load(columnParameters);
            this.UpdateLoadedElements();
        }

        public virtual void Save(Dictionary<string, object> columnParameters)
        {
            // Properties are copied into the elements before the save, so the current values are
            // written under the given column values.
            this.UpdateElementValues();
            this.ElementContainer.Save(columnParameters);
        }
    }
}
