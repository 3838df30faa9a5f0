/*
 * Stores named settings as rows of a table with three columns (ID, Name, Value) and maps them onto
 * the public properties of a settings object. DataAwareSettingsObject builds a container and
 * creates its table on construction. On Save, every readable property is copied into an in-memory
 * element through SetValue. The container then writes each dirty element, updating the row found
 * by name or inserting a new one. Load replaces the elements with the table's rows and converts
 * each stored string back to the type of the writable property with the same name. Because every
 * value travels as a string, GetElement decides how each target type is parsed.
 */
using Lordenix.Data.Databases;
using Lordenix.Data.Databases.DatabaseCreation;
using Lordenix.Helpers.Extentions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Lordenix.DataAwareObject.SettingsObject
{
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public class SettingsCustomTypeIdentifierAttribute : Attribute
    {
        public SettingsCustomTypeIdentifierAttribute(string customTypeName)
        {
            this.CustomTypeName = customTypeName;
        }

        public string CustomTypeName { get; set; }
    }

    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public class SettingsCustomDisplayInformation : Attribute
    {
        /// <summary>
        /// Holds the caption for a setting and an optional tool tip, which defaults to an empty
        /// string.
        /// </summary>
        public SettingsCustomDisplayInformation(string caption, string toolTip = "")
        {
            this.DisplayCaption = caption;
            this.ToolTip = toolTip;
        }

        public string DisplayCaption { get; set; }
        public string ToolTip { get; set; }
    }

    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public class SettingsCustomGroupInformation : Attribute
    {
        public SettingsCustomGroupInformation(string groupName, string tabName)
        {
            this.GroupName = groupName;
            this.TabName = tabName;
        }

        public string GroupName { get; set; }
        public string TabName { get; set; }
    }

    [ExcludeFromCodeCoverage]
    public class PasswordAttribute : Attribute
    {
        public PasswordAttribute()
        { }
    }

    /// <summary>
    /// Holds the elements of one settings table in memory, and the settings name doubles as the
    /// table name. Subclasses widen the table and filter its rows by overriding GetTableMapping,
    /// GetWhereClause and GetSaveParameters.
    /// </summary>
    public class DataAwareObjectSettingsContainer
    {
        private readonly string settingsName;
        private readonly LordenixCore core;
        private readonly List<DataAwareObjectSettingsElement> elements;

        /// <summary>
        /// Returns the live list, so callers see elements added by SetValue or rebuilt by Load.
        /// </summary>
        public virtual IEnumerable<DataAwareObjectSettingsElement> Elements => this.elements;

        public DataAwareObjectSettingsContainer(LordenixCore core, string settingsName)
        {
            this.elements = new List<DataAwareObjectSettingsElement>();
            this.settingsName = settingsName;
            this.core = core;
        }

        /// <summary>
        /// Creates the settings table from GetTableMapping. Load and Save both query this table and
        /// assume it exists.
        /// </summary>
        public virtual void Initialize()
        {
            this.CreateTable();
        }

        public virtual void Load()
        {
            // Uses the schema from a TableSchemaNameAttribute on this class when present,
            // otherwise dbo. Save looks the schema up the same way.
            var schemaNameAttr = this.GetAttributeValue<TableSchemaNameAttribute>();
            string schemaName = schemaNameAttr?.SchemaName ?? "dbo";

            // Rows are selected with the current where clause. The base clause is empty, so every
            // row is read; subclasses narrow it.
            var query = this.core.Database.CreateSelectQuery(schemaName, this.settingsName, this.GetWhereClause());
            var rows = this.core.Database.FillTable(query);

            // Clearing happens only after the query returns, so a failing query leaves the
            // previous elements in place. On success, any unsaved edits are discarded.
            this.elements.Clear();

            foreach (System.Data.DataRow row in rows.Rows)
            {
                // Rows carry their database ID, so these elements start clean unless the ID reads
                // as 0. A Save straight after Load therefore writes nothing.
                var element = new DataAwareObjectSettingsElement(
                    row.FieldOrDefault<long>("ID"),
                    row.FieldOrDefault<string>("Name"),
                    row.FieldOrDefault<string>("Value"));

                this.elements.Add(element);
            }
        }

        public virtual void Save()
        {
            // Only dirty elements are written: those created by SetValue with ID 0, and those
            // whose Name or Value was assigned since the last load or save.
            var elements = this.elements.Where(e => e.IsDirty);
            foreach (var e in elements)
            {
                // A fresh where clause is needed for each element. Adding "Name" a second time to
                // a shared dictionary would throw on the duplicate key.
                var whereClause = this.GetWhereClause();
                whereClause.Add("Name", e.Name);

                var schemaNameAttr = this.GetAttributeValue<TableSchemaNameAttribute>();
                string schemaName = schemaNameAttr?.SchemaName ?? "dbo";

                //needed to see if insert or update
                var resultTable = this.core.Database.FillTable(this.core.Database.CreateSelectQuery(schemaName, this.settingsName, whereClause));

                ConstructedQuery query;
                long newId;

                // The row is located by name, not by the element's ID. An element created by
                // SetValue for a name already in the table therefore updates that row rather than
                // inserting a second one.
                if (resultTable.Rows.Count > 0)
                {
                    // Keeps the existing row's ID so that MarkAsSaved can give it to the element.
                    newId = resultTable.Rows[0].Field<long>("ID");

                    query = this.core.Database.CreateUpdateQuery(schemaName, this.settingsName,
                            this.GetSaveParameters(e), whereClause);
                    core.Database.Run(query);
                }
                else
                {
                    // The insert asks for the generated ID column back, and the first row of the
                    // result supplies the new key.
                    query = this.core.Database.CreateInsertQuery(schemaName, this.settingsName,
                            this.GetSaveParameters(e), new[] { "ID" });

                    newId = this.core.Database.FillTable(query).Rows[0].Field<long>("ID");
                }

                // Clears the dirty flag and stores the key, so later saves skip this element until
                // it changes again.
                e.MarkAsSaved(newId);
            }
        }

        /// <summary>
        /// Sets the value of an element, adding the element when it does not exist yet
        /// </summary>
        public void SetValue(string name, object value)
        {
            // A null value is ignored entirely. A property that becomes null therefore leaves its
            // previously stored value in place.
            if (value == null)
            {
                return;
            }

            string selectString = string.Empty;

            if (value is DateTime)
            {
                // DateTime is written in the round-trip "O" format, which GetElement reads back
                // with ParseExact in that same format, keeping the kind and fractional seconds.
                selectString = ((DateTime)value).ToString("O");
            }

            if (string.IsNullOrWhiteSpace(selectString))
            {
                // Every other type falls back to ToString, which formats numbers with the current
                // culture. For example, 1.5 becomes "1,5" under a culture that uses a comma as the
                // decimal separator.
                selectString = value.ToString();
            }

            // Names match case-insensitively, so "Theme" and "theme" address the same element.
            var element = this.elements.FirstOrDefault(e => string.Compare(e.Name, name, StringComparison.InvariantCultureIgnoreCase) == 0);
            if (element == null)
            {
                // A new element gets ID 0, which marks it dirty so that Save will write it.
                this.elements.Add(new DataAwareObjectSettingsElement(0, name, selectString));
                return;
            }
            else
            {
                // Assigning through the setter marks the element dirty even when the text has not
                // changed.
                element.Value = selectString;
            }
        }

        /// <summary>
        /// A missing element yields default(T), for example 0 for int and null for int?. Otherwise
        /// the boxed result of GetElement is cast to T.
        /// </summary>
        public T GetElement<T>(string name)
        {
            var element = this.GetElement(name, typeof(T));
            if (element == null)
            {
                return default(T);
            }

            return (T)element;
        }

        public object GetElement(string name, Type type)
        {
            var element = this.Elements.FirstOrDefault(e =>
                string.Compare(e.Name, name, StringComparison.InvariantCultureIgnoreCase) == 0);

            if (element == null)
            {
                return null;
            }

            // Nullable targets are parsed as their underlying type, for example int? as int. The
            // boxed int still casts to int? in GetElement<T>.
            type = Nullable.GetUnderlyingType(type) ?? type;

            if (type == typeof(DateTime))
            {
                try
                {
                    // ParseExact with "O" accepts only text in the round-trip format that SetValue
                    // writes. Any other text yields DateTime's default value.
                    return DateTime.ParseExact(element.Value, "O", null);
                }
                catch
                {
                    return default(DateTime);
                }
            }
            else if (type.IsEnum)
            {
                try
                {
                    return Enum.Parse(type, element.Value);
                }
                catch (Exception)
                {
                    // Text that cannot be parsed falls back to the first value returned by
                    // Enum.GetValues. Enum.Parse also accepts numeric text such as "2".
                    return Enum.GetValues(type).GetValue(0);
                }
            }
            else if (type == typeof(bool))
            {
                // Booleans accept "1" or "true" and "0" or "false", trimmed and case-insensitive.
                // Any other text throws FormatException instead of defaulting.
                if (element.Value.Trim() == "1" || element.Value.Trim().ToLower() == "true")
                {
                    return true;
                }

                if (element.Value.Trim() == "0" || element.Value.Trim().ToLower() == "false")
                {
                    return false;
                }

                throw new FormatException("Could not convert string into bool");
            }
            else if (type == typeof(short) || type == typeof(int) || type == typeof(long)
                || type == typeof(double) || type == typeof(float) || type == typeof(decimal))
            {
                // A null numeric value is replaced by "0" through the Value setter. That setter
                // also marks the element dirty, so the next Save writes it.
                element.Value = element.Value ?? "0";
            }

            // Guid and TimeSpan use their own Parse methods because Convert.ChangeType cannot
            // build them from a string. Malformed text throws.
            if (type == typeof(Guid))
            {
                return Guid.Parse(element.Value);
            }
            else if (type == typeof(TimeSpan))
            {
                return TimeSpan.Parse(element.Value);
            }

            // Numbers, strings and the remaining types go through Convert.ChangeType with the
            // current culture. For example, a stored "1,5" reads as 1.5 only under a culture that
            // uses a comma as the decimal separator.
            return Convert.ChangeType(element.Value, type);
        }

        private void CreateTable()
        {
            var mapper = this.GetTableMapping();
            this.core.Database.CreateTable(mapper);
        }

        /// <summary>
        /// The base layout is an auto-incremented long primary key ID, Name up to 255 and Value up
        /// to 4000, none of them nullable. Subclasses append their own columns to this mapper.
        /// </summary>
        protected virtual TableMapper GetTableMapping()
        {
            var mapper = new TableMapper()
            {
                Columns = {
                    new ColumnMapper()
                    {
                        DataType = typeof(long),
                        Name = "ID",
                        Rules =
                        {
                            AllowNull = false,
                            AutoIncrement = true,
                            PrimaryKey = true,
                            Size = 0,
                            Unique = false
                        }
                    },
                    new ColumnMapper()
                    {
                        DataType = typeof(string),
                        Name = "Name",
                        Rules =
                        {
                            AllowNull = false,
                            AutoIncrement = false,
                            PrimaryKey = false,
                            Size = 255,
                            Unique = false
                        }
                    },
                    new ColumnMapper()
                    {
                        DataType = typeof(string),
                        Name = "Value",
                        Rules =
                        {
                            AllowNull = false,
                            AutoIncrement = false,
                            PrimaryKey = false,
                            Size = 4000,
                            Unique = false
                        }
                    }
                },
                Name = this.settingsName
            };

            return mapper;
        }

        protected virtual Dictionary<string, object> GetWhereClause()
        {
            // Returns a new empty dictionary on every call, so filters a caller adds never leak
            // into later calls.
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// ID is left out because the database assigns it on insert, and an update locates its row
        /// through the where clause.
        /// </summary>
        protected virtual Dictionary<string, object> GetSaveParameters(DataAwareObjectSettingsElement settingsElement)
        {
            return new Dictionary<string, object>
            {
                {"Name", settingsElement.Name},
                {"Value", settingsElement.Value}
            };
        }
    }

    /// <summary>
    /// One name and value pair held in memory, together with its database ID and a dirty flag that
    /// tells Save whether to write it.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DataAwareObjectSettingsElement
    {
        private bool isDirty;
        private long id;
        private string value;
        private string name;

        public DataAwareObjectSettingsElement(long id, string name, string value)
        {
            this.id = id;
            this.name = name;
            this.value = value;

            // ID 0 means the element is not stored yet, so it starts dirty. Elements built with an
            // existing ID start clean.
            this.isDirty = id == 0;
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
                this.isDirty = true;
            }
        }

        public string Value
        {
            get
            {
                return this.value;
            }

            set
            {
                this.value = value;
                this.isDirty = true;
            }
        }

        public long ID => this.id;
        public bool IsDirty => this.isDirty;

        /// <summary>
        /// Called after a successful insert or update to record the key and clear the dirty flag.
        /// </summary>
        public void MarkAsSaved(long id)
        {
            this.isDirty = false;
            this.id = id;
        }
    }

    [Serializable]
    public class DataAwareSettingsException : Exception
    {
        public DataAwareSettingsException(string message) : base(message)
        {
        }

        public DataAwareSettingsException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Lets the exception be restored during serialization, matching the Serializable attribute
        /// on the class.
        /// </summary>
        protected DataAwareSettingsException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Base class for typed settings. Its public properties are the settings, each stored under its
    /// own name in the container's table.
    /// </summary>
    public class DataAwareSettingsObject
    {
        /// <summary>
        /// Declared protected, so the public-property reflection in UpdateElementValues and
        /// UpdateLoadedElements does not pick it up.
        /// </summary>
        protected DataAwareObjectSettingsContainer Elements { get; set; }

        /// <summary>
        /// Leaves Elements null. A subclass that uses this constructor must create and initialize
        /// its own container.
        /// </summary>
        protected DataAwareSettingsObject()
        {
        }

        public DataAwareSettingsObject(LordenixCore core, string settingsName = "")
        {
            if (core == null)
            {
                throw new NotImplementedException("MEF load was not configured.");
            }

            if (string.IsNullOrWhiteSpace(settingsName))
            {
                // Without a name, the table name is derived from the application name, for example
                // "My App" gives "_as_My_App_Settings". Only spaces are replaced.
                settingsName = "_as_" + core.ApplicationName.Replace(" ", "_") + "_Settings";
            }

            this.Elements = new DataAwareObjectSettingsContainer(core, settingsName);
            // Creates the table immediately, so constructing a settings object already touches the
            // database.
            this.Elements.Initialize();
        }

        public virtual void Save()
        {
            // Property values are copied into the elements first, so Save writes the object's
            // current state.
            this.UpdateElementValues();
            this.Elements.Save();
        }

        public virtual void Load()
        {
            this.Elements.Load();
            // Properties are set only after the elements have been reloaded from the table.
            this.UpdateLoadedElements();
        }

        public virtual T GetValue<T>(string name)
        {
            return this.Elements.GetElement<T>(name);
        }

        public void SetValue(string name, object value)
        {
            this.Elements.SetValue(name, value);
        }

        protected virtual void UpdateElementValues()
        {
            // Every public readable property is stored, including those declared by subclasses.
            // Null values are skipped by SetValue.
            var properties = this.GetType().GetProperties().Where(p => p.CanRead);
            foreach (var p in properties)
            {
                Elements.SetValue(p.Name, p.GetValue(this, null));
            }
        }

        protected virtual void UpdateLoadedElements()
        {
            // Only public writable properties with a matching stored element are set. A property
            // with no stored row keeps its current value, and conversion errors from GetElement
            // propagate.
            var properties = this.GetType().GetProperties().Where(p => p.CanWrite);
            foreach (var p in properties)
            {
                var element = Elements.GetElement(p.Name, p.PropertyType);
                if (element != null)
                {
                    p.SetValue(this, element, null);
                }
            }
        }
    }
}
