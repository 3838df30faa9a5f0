using Lordenix.Data.Databases;
using Lordenix.Data.Databases.DatabaseCreation;
using Lordenix.Helpers.Extentions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Reflection;
using Lordenix.Helpers;

namespace Lordenix.DataAwareObject
{
    /// <summary>
    /// Base class for records keyed by a Guid. Each instance resolves its table name and shared
    /// property metadata in the constructor, so a core with a database must be available before any
    /// record is created.
    /// </summary>
    public class DataAwareObjectGuid
    {
        #region Auto properties

        /// <summary>
        /// Filled by MEF composition in the parameterless constructor. The other constructor
        /// assigns it directly.
        /// </summary>
        [Import(typeof(LordenixCore))]
        protected LordenixCore core;

        /// <summary>
        /// Internal ID of the object which will be used as it's reference in the dataaware object framework
        /// </summary>
        protected Guid internalID;

        /// <summary>
        /// The creation date of this object.
        /// </summary>
        protected DateTime creationDate;

        /// <summary>
        /// Date that this object was last saved.
        /// </summary>
        protected DateTime lastUpdateDate;

        /// <summary>
        /// Datetime offset when this object was created
        /// </summary>
        protected DateTimeOffset createdOnDate;

        /// <summary>
        /// Datetime offset when this object was last modified.
        /// </summary>
        protected DateTimeOffset lastModificationDate;

        /// <summary>
        /// Cached table name
        /// </summary>
        protected string tableName;

        /// <summary>
        /// A storage class for the properties of this specific data aware object.
        /// </summary>
        protected PropertyCollection propertyCollection;

        /// <summary>
        /// A memory cache which can be accessed by all the dataawareobjectguid types to store i and it's property data within the application lifespan.
        /// </summary>
        protected static SafeDictionary<string, PropertyCollection> sharedStorage;

        /// <summary>
        /// Whether this dataaware object should be audit tracked under the audit data of the LordenixCore or not
        /// </summary>
        protected bool IsAuditTracked;        

        #endregion Auto properties

        #region Constructors

        /// <summary>
        /// Constructor which will inject the core from the constructor attribute
        /// </summary>
        public DataAwareObjectGuid()
        {
            // Composition must run first because the next two calls read core.ApplicationName and
            // core.Database.
            CompositionHelper.GetDefaultContainer().ComposeParts(this);
            InitialzeInternalObject();
            LoadPropertyFormat();
        }

        /// <summary>
        /// Constructor which will set the LordenixCore directly without the use of the MEF constructor attribute.
        /// </summary>
        ///<exception cref="ArgumentException">Thrown if the database in LordenixCore is null.</exception>
        public DataAwareObjectGuid(LordenixCore core)
        {
            this.core = core;

            // The core is dereferenced before this check, so a null core throws
            // NullReferenceException rather than ArgumentException.
            if (core.Database == null) {
                throw new ArgumentException("The database in the Core cannot be null.", nameof(core));
            }

            // Initialisation must come before LoadPropertyFormat, which reads sharedStorage and
            // tableName.
            InitialzeInternalObject();
            LoadPropertyFormat();
        }

        #endregion Constructors

        #region Properties

        [IgnoreProperty]
        public Guid ID
        {
            get { return internalID; }
            set { internalID = value; }
        }

        [IgnoreProperty]
        public DateTime CreationDate
        {
            get { return creationDate; }
        }

        [IgnoreProperty]
        public DateTime LastUpdateDate
        {
            get { return lastUpdateDate; }
        }

        [IgnoreProperty]
        public DateTimeOffset CreatedOnDate
        {
            get { return createdOnDate; }
        }

        [IgnoreProperty]
        public DateTimeOffset LastModificationDate
        {
            get { return lastModificationDate; }
        }

        [IgnoreProperty]
        public string TableName
        {
            get { return tableName; }
        }

        [IgnoreProperty]
        public LordenixCore LinkedLordenixCore { get => core; }

        #endregion Properties

        #region Data Operations

        /// <summary>
        /// Inserts the record when no row has its ID, otherwise updates it, and then saves the
        /// items of any data-aware collection properties.
        /// </summary>
        public virtual void Save(bool saveLinkedData)
        {
            var condition = new Dictionary<string, object>();
            // Fills condition with column values from the properties. The audit and key columns
            // are added to the same dictionary afterwards, so a property mapped to one of those
            // column names makes Add throw on the duplicate key.
            var savableStructure = GetSavableDataStucture(saveLinkedData, condition);

            string schema = this.GetAttributeValue<TableSchemaNameAttribute>()?.SchemaName ?? "dbo";

            condition.Add("lastUpdateDate", DateTime.Now);
            condition.Add("LastModificationDate", DateTimeOffset.UtcNow);
            // Each timestamp is read again rather than reused, so the value stored in memory can
            // differ slightly from the value written to the database.
            lastUpdateDate = DateTime.Now;
            lastModificationDate = DateTimeOffset.UtcNow;

            ConstructedQuery query = null;

            // The existence check is an extra select on every save. When ID is still empty, it
            // looks up the empty Guid.
            if (GetList(new Dictionary<string, object> { { "ID", ID.ToString() } }).FirstOrDefault() == null) // check if data exists with same ID
            {
                if (ID == default(Guid))
                {
                    // A new Guid is generated only on insert, so a caller may preset ID to choose
                    // the key of a new row.
                    ID = Guid.NewGuid(); // Generate ID when not set.
                }

                // Create the insert query.
                condition.Add("CreationDate", DateTime.Now);
                condition.Add("CreatedOnDate", DateTimeOffset.UtcNow);
                condition.Add("ID", ID);

                query = core.Database.CreateInsertQuery(schema, tableName, condition);
                creationDate = DateTime.Now;
                createdOnDate = DateTimeOffset.UtcNow;
            }
            else // if not create an update query
            {
                // The update matches on the current ID and writes every column gathered in
                // condition.
                query = core.Database.CreateUpdateQuery(schema, tableName, condition, new Dictionary<string, object> { { "id", internalID.ToString() } });
            }

            // Runs the insert/update query
            core.Database.Run(query);

            // Saves any sub objects and links together
            foreach (object dataCollection in savableStructure)
            {
                // Collection items are saved with saveLinkedData false, so their own linked
                // records are not saved on this pass. They are saved only after the parent row has
                // been written.
                foreach (DataAwareObject obj in (dataCollection as System.Collections.IList))
                {
                    obj.Save(false);
                }
            }
        }

        /// <summary>
        /// GetSavableDataStucture the properties of this DataAwareObject
        /// </summary>
        /// <param name="saveLinkedData">Determines whether dataware sub objects should be saved on this data aware object.</param>
        internal List<object> GetSavableDataStucture(bool saveLinkedData, Dictionary<string, object> data)
        {
            // Builds the column-to-value map used by Save and returns the collection values, which
            // need one query per item.
            IEnumerable<PropertyData> props = GetReadableProperties();

            var savableSubStructure = new List<object>();

            foreach (var prop in props)
            {
                // Ignored and not-saved properties never become columns. This matches the filter
                // in GetTableMapping.
                if (prop.Ignore || prop.IsNotSaved) { continue; }

                if (prop.IsNotSaved && !propertyCollection.Contains(prop)) { continue; }

                // Get actual values from the properties of the object
                string propertyColumnName = prop.ColumnName;
                object propValue = prop.Info.GetValue(this, null);

                // Convert object to acceptable values.
                if (propValue == null)
                {
                    // A null value is stored as DBNull so the column is written as NULL.
                    propValue = DBNull.Value;
                    data.Add(propertyColumnName, propValue);
                    continue;
                }

                if (propValue.GetType() == typeof(DateTime))
                {
                    // Fix a sql min date
                    if ((DateTime)propValue < core.Database.GetSqlMinDate)
                    {
                        // DateTime values below the database minimum, for example
                        // default(DateTime), are raised to that minimum so the insert is not
                        // rejected.
                        propValue = core.Database.GetSqlMinDate;
                    }
                }

                if (propValue is DatabaseTypes.DataAwareXml)
                {
                    // XML values are stored as their string form.
                    data.Add(propertyColumnName, propValue.ToString());
                    continue;
                }

                if (prop.IsDataAwareCollection)
                {
                    // This must handled outside of the query generation, since it's one query necessary for each item.
                    // Just break down the items and serialize these somewhere later.
                    savableSubStructure.Add(propValue);
                    continue;
                }

                if (prop.IsDataAware)
                {
                    var subDataAwareObject = propValue as DataAwareObject;

                    if (subDataAwareObject == null)
                    {
                        // No sub object, just don't store it...
                        propValue = DBNull.Value;
                    }
                    else
                    {
                        // Save to actual data table.
                        if (saveLinkedData)
                        {
                            // When saveLinkedData is true, the linked object is saved before its
                            // key is read.
                            subDataAwareObject.Save(false);
                        }

                        // AutoSave it?
                        if (subDataAwareObject.ID == 0)
                        {
                            // An unsaved linked object with ID 0 is saved so that a real key can
                            // be stored. With saveLinkedData true this can make a second save
                            // call.
                            subDataAwareObject.Save(false);
                        }

                        // Only the linked object's key is stored in this column.
                        propValue = subDataAwareObject.ID;
                    }
                }
                else if (propValue.GetType().Namespace.StartsWith("Pastel.Evolution"))
                {
                    // Fetch the primary key.
                    propValue = propValue.GetType().GetProperty("ID").GetValue(propValue, null);
                }

                if (prop.IsLazyDataAware)
                {
                    // Lazy references store only their ID, which is read by reflection.
                    propValue = propValue.GetType().GetProperty("ID").GetValue(propValue, null);
                }

                data.Add(propertyColumnName, propValue);
            }

            return savableSubStructure;
        }

        /// <summary>
        /// Loads the single row whose id matches. Zero matches or more than one match throws.
        /// </summary>
        public virtual void Load(Guid id)
        {
            string schema = this.GetAttributeValue<TableSchemaNameAttribute>()?.SchemaName ?? "dbo";

            var rowData = new Dictionary<string, object>();
            rowData.Add("id", id.ToString());

            ConstructedQuery t = core.Database.CreateSelectQuery(schema, tableName, rowData);
            DataTable data = core.Database.FillTable(t);

            if (data.Rows.Count == 0)
            {
                throw new LordenixDatabaseException(core.Database.Connection, null, "No data was found.", t.Query, t.Values);
            }
            else if (data.Rows.Count > 1)
            {
                throw new LordenixDatabaseException(core.Database.Connection, null, "Multiple records found.", t.Query, t.Values);
            }

            LoadFromDataRow(data.Rows[0]);
        }

        public virtual void Reload()
        {
            // An unsaved object has nothing to reload.
            if (ID == default(Guid)) { return; }
            Load(ID);
        }

        /// <summary>
        /// Delete this data.
        /// </summary>
        public virtual void Delete()
        {
            // Does nothing for an object that was never saved. Linked rows are not deleted.
            if (internalID == default(Guid)) { return; }

            string schema = this.GetAttributeValue<TableSchemaNameAttribute>()?.SchemaName ?? "dbo";
            ConstructedQuery query = core.Database.CreateDeletionQuery(schema, tableName, new Dictionary<string, object>() { { "id", internalID.ToString() } });
            core.Database.Run(query);
        }

        #endregion Data Operations

        #region Data Selection

        /// <summary>
        /// Fetch objects from the database.
        /// </summary>
        /// <typeparam name="T">The type of DataAwareObjectGuid to fetch</typeparam>
        /// <param name="conditions">The column values the fetched data should equal.</param>
        public virtual DataAwareCollectionGuid<T> GetList<T>(Dictionary<string, object> conditions) where T : DataAwareObjectGuid
        {
            // Rows are always read from this object's own table. T only decides the cast applied
            // to each new instance.
            DataAwareCollectionGuid<T> list = new DataAwareCollectionGuid<T>();

            string schema = this.GetAttributeValue<TableSchemaNameAttribute>()?.SchemaName ?? "dbo";

            ConstructedQuery query = conditions == null ? core.Database.CreateSelectQuery(schema, tableName) : core.Database.CreateSelectQuery(schema, tableName, conditions);
            using (DataTable result = core.Database.FillTable(query))
            {
                // Use reflection to find the constructor for the type.
                Type t = this.GetType();
                // Every subclass needs a public constructor taking LordenixCore, because each row
                // is built through it.
                ConstructorInfo cons = t.GetConstructor(new Type[] { typeof(LordenixCore) });

                if (cons == null)
                {
                    throw new ApplicationException("The type " + t.Name.ToString() + " doesn't contain a public constructor which accepts an argument of type LordenixCore");
                }

                foreach (DataRow row in result.Rows)
                {
                    // Each constructed object runs the full constructor, including the
                    // property-format and table-creation logic.
                    T obj = (T)cons.Invoke(new object[] { core });
                    obj.LoadFromDataRow(row);
                    list.Add(obj);
                }
            }
            return list;
        }

        /// <summary>
        /// Fetch all objects from the database.
        /// </summary>
        /// <typeparam name="T">The type of DataAwareObjectGuid to fetch.</typeparam>
        public virtual DataAwareCollectionGuid<T> GetList<T>() where T : DataAwareObjectGuid
        {
            return GetList<T>(null);
        }

        public virtual DataAwareCollectionGuid<DataAwareObjectGuid> GetList()
        {
            return GetList<DataAwareObjectGuid>(null);
        }

        public virtual DataAwareCollectionGuid<DataAwareObjectGuid> GetList(Dictionary<string, object> conditions)
        {
            return GetList<DataAwareObjectGuid>(conditions);
        }

        /// <summary>
        /// Fetch the data table for a automated table view.
        /// </summary>
        public virtual DataTable GetTable()
        {
            return GetTable(null);
        }

        /// <summary>
        /// Fetch the data table for a automated table view.
        /// </summary>
        public virtual DataTable GetTable(Dictionary<string, object> conditions)
        {
            string schema = this.GetAttributeValue<TableSchemaNameAttribute>()?.SchemaName ?? "dbo";

            ConstructedQuery query = conditions != null ? core.Database.CreateSelectQuery(schema, tableName, conditions) : core.Database.CreateSelectQuery(schema, tableName);
            return core.Database.FillTable(query);
        }

        #endregion Data Selection

        #region Property Operations

        /// <summary>
        /// Describes the table: a Guid primary key that is not auto-incremented, four audit
        /// columns, and one nullable column for each saved property.
        /// </summary>
        public virtual TableMapper GetTableMapping()
        {
            var tMap = new TableMapper
            {
                Name = tableName
            };

            ColumnMapper primarykey = new ColumnMapper() { DataType = typeof(Guid), Name = "ID" };
            primarykey.Rules.PrimaryKey = true;
            primarykey.Rules.AutoIncrement = false;                       

            tMap.Columns.Add(primarykey);

            tMap.Columns.AddRange(new ColumnMapper[]
            {
                new ColumnMapper()
                {
                    DataType = typeof(DateTime),
                    Name = "CreationDate"
                },
                new ColumnMapper()
                {
                    DataType = typeof(DateTime),
                    Name ="LastUpdateDate"
                },
                new ColumnMapper()
                {
                    DataType = typeof(DateTimeOffset),
                    Name = "CreatedOnDate"
                 },
                new ColumnMapper()
                {
                    DataType = typeof(DateTimeOffset),
                    Name = "LastModificationDate"
                }
            });

            foreach (PropertyData prop in propertyCollection)
            {
                if (prop.Ignore || prop.IsNotSaved) { continue; }

                ColumnMapper column = new ColumnMapper();
                tMap.Columns.Add(column);

                column.Name = prop.ColumnName;

                if (prop.IsDataAware)
                {
                    // Linked data-aware properties are stored as a long foreign key.
                    column.DataType = typeof(long);                   
                    
                }
                else
                {
                    column.DataType = prop.Info.PropertyType;                    
                    
                }

                // Every property column allows NULL, so a null property saves without a constraint
                // error.
                column.Rules.AllowNull = true;
                column.Rules.AutoIncrement = false;
                column.Rules.PrimaryKey = false;
                column.Rules.Size = prop.Size;
                column.Rules.Unique = false;
                column.Rules.DefaultValue = prop.DefaultValue;
            }

            return tMap;
        }

        /// <summary>
        /// Get the object properties.
        /// </summary>
        public virtual PropertyCollection GetProperties()
        {
            return propertyCollection;
        }

        public virtual IEnumerable<PropertyData> GetEditableProperties()
        {
            return propertyCollection.Where(prop => prop.Info.CanWrite);
        }

        public virtual IEnumerable<PropertyData> GetReadableProperties()
        {
            return propertyCollection.Where(prop => prop.Info.CanRead);
        }

        /// <summary>
        /// Copies row values into the matching properties by column name, ignoring case. Linked
        /// objects are loaded eagerly, lazy references get only an ID, and foreign objects are
        /// built only when withPastelData is true.
        /// </summary>
        public virtual void LoadFromDataRow(DataRow row, bool withPastelData = true)
        {
            IEnumerable<PropertyData> props = propertyCollection;

            foreach (DataColumn col in row.Table.Columns)
            {
                var name = col.ColumnName;
                // PropertyData is used here like a value type: when no property matches,
                // FirstOrDefault returns a default with a null Info, which the next line skips.
                var propertyData = props.Where(p => string.Compare(p.ColumnName, name, true) == 0).FirstOrDefault();

                if (propertyData.Info == null || propertyData.Ignore || !propertyData.Info.CanWrite) { continue; }

                if (propertyData.IsLazyDataAware)
                {
                    var lazy = Activator.CreateInstance(propertyData.Info.PropertyType, core);
                    // The lazy wrapper gets only the key. The linked record is loaded on its first
                    // access.
                    lazy.GetType().GetProperty("ID").SetValue(lazy, row.FieldOrDefault<long>(name), null);
                    propertyData.Info.SetValue(this, lazy, null);
                }
                else if (propertyData.IsDataAware)
                {
                    DataAwareObject dataObj = Activator.CreateInstance(propertyData.Info.PropertyType, core) as DataAwareObject;

                    if (dataObj != null)
                    {
                        long id = row.FieldOrDefault<long>(name);

                        // An ID of 0 means no link, so the property keeps its current value.
                        if (id != 0)
                        {
                            dataObj.Load(id);
                            propertyData.Info.SetValue(this, dataObj, null);
                        }
                    }
                }
                else if (propertyData.Info.PropertyType.Namespace.StartsWith("Pastel.Evolution"))
                {
                    // These Pastel pseudo data aware objects must always have an (int) constructor.
                    if (withPastelData)
                    {
                        int id = row.FieldOrDefault<int>(name);

                        if (id != 0)
                        {
                            var pastelObject = Activator.CreateInstance(propertyData.Info.PropertyType, id);
                            propertyData.Info.SetValue(this, pastelObject, null);
                        }
                    }
                }
                else
                {
                    object result = null;

                    if (row[name] == DBNull.Value)
                    {
                        result = null;

                        if (propertyData.Info.PropertyType.IsValueType)
                        {
                            // A NULL column gives a value-type property its default value, for
                            // example 0 or false, because null cannot be set on it.
                            result = Activator.CreateInstance(propertyData.Info.PropertyType);
                        }
                        else
                        {
                            result = null;
                        }
                    }
                    else
                    {
                        if (propertyData.Info.PropertyType.IsEnum)
                        {
                            // Enums are stored as their underlying numbers.
                            result = Enum.ToObject(propertyData.Info.PropertyType, row[name]);
                        }
                        else if (propertyData.IsXmlType)
                        {
                            result = new DatabaseTypes.DataAwareXml(row[name].ToString());
                        }
                        else if (propertyData.Info.PropertyType.IsGenericType && propertyData.Info.PropertyType.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
                        {
                            // Convert.ChangeType cannot target Nullable<T>, so the underlying type
                            // is used instead.
                            result = Convert.ChangeType(row[name], Nullable.GetUnderlyingType(propertyData.Info.PropertyType));
                        }
                        else
                        {
                            result = Convert.ChangeType(row[name], propertyData.Info.PropertyType);
                        }
                    }

                    propertyData.Info.SetValue(this, result, null);
                }
            }

            // The key and audit fields are set after the properties. These columns must be in the
            // row, or Field throws.
            internalID = row.Field<Guid>("id");
            creationDate = row.Field<DateTime>("CreationDate");
            lastUpdateDate = row.Field<DateTime>("LastUpdateDate");
            createdOnDate = row.Field<DateTimeOffset>("CreatedOnDate");
            lastModificationDate = row.Field<DateTimeOffset>("LastModificationDate");
        }

        #endregion Property Operations

        #region Other

        /// <summary>
        /// Initialze the internal object
        /// </summary>
        private void InitialzeInternalObject()
        {
            // Create the table name
            TableNameAttribute attr = this.GetAttributeValue<TableNameAttribute>();
            // Spaces in the application name become underscores. For example, with application
            // name "My App" and type Customer the table is "_as_My_App_Customer".
            var appStart = "_as_" + core.ApplicationName.Replace(" ", "_") + "_";
            if (attr == null)
            {
                tableName = appStart + GetType().Name;
            }
            else
            {
                // With AppendPrefix false, the attribute's name is used exactly as given.
                tableName = attr.AppendPrefix ? appStart + attr.TableName : attr.TableName;
            }

            // Get If the current dataaware object is tracked for auditing...
            IsAuditTracked = this.GetAttributeValue<AuditAttribute>() != null;

            // Reset the ID's
            internalID = default(Guid);

            // The null check and the creation are not atomic, so two threads can each create a
            // separate instance.
            if (sharedStorage == null)
            {
                sharedStorage = new SafeDictionary<string, PropertyCollection>();
            }
        }

        /// <summary>
        /// Loads our class with data mappings and schemas for the connection class.
        /// </summary>
        private void LoadPropertyFormat()
        {
            // Property metadata is cached once per type for the lifetime of the application. Later
            // instances reuse it and skip table creation.
            var tPropertyData = sharedStorage[GetType().FullName];

            if (tPropertyData != null)
            {
                propertyCollection = tPropertyData;
                return; // Already loaded.
            }

            propertyCollection = new PropertyCollection(GetType());

            // Filtering runs on the first instance of a type only, and the result is shared with
            // every later instance.
            FilterOptionalProperties();

            sharedStorage[GetType().FullName] = propertyCollection;

            if (this.GetAttributeValue<DisableTableBuildAttribute>() == null)
            {
                // Runs once per type, on its first construction. It also creates the link table
                // and the foreign table for each many-to-many property.
                core.Database.CreateTable(GetTableMapping());

                this.GetProperties().Where(p => p.IsManyToMany).ToList().ForEach(p =>
                {
                    var fo = new ManyFormatter(LinkedLordenixCore, p.ParentType, GetType(), p.ForeignType);
                    core.Database.CreateTable(fo.GetTableMapping(LinkedLordenixCore));

                    var dataAware = Activator.CreateInstance(p.ForeignType, core) as DataAwareObject;
                    core.Database.CreateTable(dataAware.GetTableMapping());
                });
            }
        }        

        /// <summary>
        /// Gets the visible columns to show on the overview page.
        /// </summary>
        public virtual IEnumerable<string> GetVisibleOverviewColumns()
        {
            var data = new List<string>();

            foreach (PropertyData prop in propertyCollection)
            {
                data.Add(prop.PropertyName);
            }

            return data;
        }

        /// <summary>
        /// Gets the properties specified for the selector table.
        /// </summary>
        public virtual IEnumerable<string> GetVisibleSelectorColumn()
        {
            var data = new List<string>();

            foreach (PropertyData prop in propertyCollection)
            {
                data.Add(prop.PropertyName);
            }

            return data;
        }

        #endregion Other

        #region Overrides

        public override bool Equals(object obj)
        {
            var other = obj as DataAwareObjectGuid;

            if (other == null) { return false; }

            // Check if it's of the correct type...
            if (other.GetType() == this.GetType())
            {
                // Check if it has an id.
                if (ID == default(Guid))
                {
                    // Without an ID, equality falls back to reference equality.
                    return base.Equals(obj); // If not return default equality check.
                }
                else
                {
                    return other.ID == ID;
                }
            }
            else
            {
                // If these two objects aren't at the very least the same type, they cannot be equal.
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Unsaved objects of the same type share one hash value, based on the empty Guid,
            // which still agrees with Equals.
            return GetType().GetHashCode() + ID.GetHashCode();
        }

        public override string ToString()
        {
            string val = null;

            if (propertyCollection.DefaultNameProperty.Info != null)
            {
                // A null name property value leaves val null.
                val = propertyCollection.DefaultNameProperty.Info.GetValue(this, null)?.ToString();
            }

            if (propertyCollection.DefaultDescriptionProperty.Info != null)
            {
                if (val != null)
                {
                    // For example, name "Acme" with description "Supplier" gives "Acme -
                    // (Supplier)".
                    val += string.Format(" - ({0})", propertyCollection.DefaultDescriptionProperty.Info.GetValue(this, null));
                }
                else
                {
                    val = string.Format("{0}", propertyCollection.DefaultDescriptionProperty.Info.GetValue(this, null));
                }
            }
            return val;
        }

        public string GetName()
        {
            string val = null;

            if (propertyCollection.DefaultNameProperty.Info != null)
            {
                val = propertyCollection.DefaultNameProperty.Info.GetValue(this, null)?.ToString();
            }

            return val;
        }

        public string GetDescription()
        {
            string val = null;

            if (propertyCollection.DefaultDescriptionProperty.Info != null)
            {
                val = string.Format("{0}", propertyCollection.DefaultDescriptionProperty.Info.GetValue(this, null));
            }
            return val;
        }

        #endregion Overrides

        #region Virtual ~ Overridable methods

        /// <summary>
        /// Remove properties which are not allowed in the query.
        /// </summary>
        protected virtual void FilterOptionalProperties()
        {
        }

        #endregion Virtual ~ Overridable methods
    }
}
