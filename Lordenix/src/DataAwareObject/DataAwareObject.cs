/*
 * Maps a class's properties to a database table and inserts, upserts, loads, lists and deletes its
 * rows through the Database object of a LordenixCore. Construction resolves the table and schema
 * names, then reuses or builds a PropertyCollection held in a static cache keyed by server,
 * database and type name; the first build for a key also creates the table, any many-to-many link
 * tables and, when audited, the audit table. Save paths flatten properties into a column-to-value
 * dictionary with GetSavableDataStucture, replacing linked objects by their IDs and returning
 * collections to be saved after the parent row. LoadFromDataRow does the reverse, converting each
 * column back to its property type. Audited types also record audit entries for inserts, updates
 * and deletes.
 */
using Lordenix.Data.Databases;
using Lordenix.Data.Databases.DatabaseCreation;
using Lordenix.DataAwareObject;
using Lordenix.DataAwareObject.DatabaseTypes;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Lordenix.DataAwareObject
{
    /// <summary>
    /// A row's identity is its ID column: an ID of zero or less marks an object with no row yet,
    /// which Save, Delete and Reload test, and which makes Equals fall back to reference equality.
    /// </summary>
    public class DataAwareObject : IDataAwareObject
    {
        /// <summary>
        /// Filled by MEF composition in the parameterless constructor and assigned directly by the
        /// other one; every database call in this class goes through core.Database.
        /// </summary>
        [Import(typeof(LordenixCore))]
        protected LordenixCore core;
        /// <summary>
        /// Backing field of ID; stays 0 until an insert returns an ID or a row is loaded.
        /// </summary>
        protected long internalID;
        /// <summary>
        /// Creation and update times are kept twice: the DateTime fields take local DateTime.Now,
        /// the DateTimeOffset fields take DateTimeOffset.UtcNow, and IsDataChangedInDatabase
        /// compares the offset one.
        /// </summary>
        internal DateTime creationDate;
        protected DateTime lastUpdateDate;
        internal DateTimeOffset createdOnDate;
        protected DateTimeOffset lastModificationDate;
        /// <summary>
        /// Resolved once in InitialzeInternalObject; every generated query addresses
        /// schemaName.tableName.
        /// </summary>
        protected string tableName;
        protected string schemaName;
        /// <summary>
        /// Taken from sharedStorage, so it is the same instance for every object of this type on
        /// the same server and database; a change to it affects all of them.
        /// </summary>
        protected PropertyCollection propertyCollection;
        /// <summary>
        /// Static cache keyed by storagePrefix plus the type's full name; created by the first
        /// constructor call of any subclass.
        /// </summary>
        protected static SafeDictionary<string, PropertyCollection> sharedStorage;
        /// <summary>
        /// Set from the presence of AuditAttribute; every DataAwareAudit call in this class is
        /// guarded by it.
        /// </summary>
        protected bool IsAuditTracked;


        public DataAwareObject()
        {
            // Composition must assign core here, before the next two calls, because GetTableName
            // reads core.ApplicationName and storagePrefix reads the database connection.
            CompositionHelper.GetDefaultContainer().ComposeParts(this);

            // InitialzeInternalObject must run first: it creates sharedStorage and sets tableName,
            // schemaName and IsAuditTracked, all of which LoadPropertyFormat uses.
            InitialzeInternalObject();
            LoadPropertyFormat();
        }

        public DataAwareObject(LordenixCore core)
        {
            this.core = core;
            // Checked before initialization because storagePrefix dereferences the database
            // connection and LoadPropertyFormat may create tables through it.
            if (core.Database == null)
            {
                throw new ArgumentException("The database in the Core cannot be null.", nameof(core));
            }
            InitialzeInternalObject();
            LoadPropertyFormat();
        }

        /// <summary>
        /// Cache key prefix that gives the same type on different servers or databases separate
        /// property collections and separate table creation; server "SQL 01" with database "Sales
        /// DB" gives "SQL_01_Sales_DB".
        /// </summary>
        string storagePrefix => (LinkedLordenixCore.Database.Connection.Server + "_" + LinkedLordenixCore.Database.Connection.Database).Replace(' ', '_');

        #region properties

        /// <summary>
        /// Writable, so a caller can point an object at an existing row; Save then issues an update
        /// instead of an insert.
        /// </summary>
        [IgnoreProperty]
        [Key]
        public long ID { get => internalID; set => internalID = value; }

        [IgnoreProperty]
        public DateTime CreationDate { get => creationDate; }


        [IgnoreProperty]
        public DateTime LastUpdateDate { get => lastUpdateDate; }

        [IgnoreProperty]
        public DateTimeOffset CreatedOnDate { get => createdOnDate; }

        [IgnoreProperty]
        public DateTimeOffset LastModificationDate { get => lastModificationDate; }


        [IgnoreProperty]
        [JsonIgnore]
        public string TableName { get => tableName; }

        [IgnoreProperty]
        [JsonIgnore]
        public string SchemaName { get => schemaName; }

        [IgnoreProperty]
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        [JsonIgnore]
        public LordenixCore LinkedLordenixCore => core;

        /// <summary>
        /// Read-only view of the static cache; null until the first instance is constructed.
        /// </summary>
        public static IReadOnlyDictionary<string, PropertyCollection> SharedStorage => sharedStorage;

        #endregion properties

        /// <summary>
        /// Inserts the object only when no row matches it on the compared properties: by default
        /// every property except ID and the four date columns, or only the named ones. Matching
        /// uses the insert's own parameters, so a name absent from the insert is dropped from the
        /// check.
        /// </summary>
        public virtual void SaveIfNotExists(IEnumerable<string> propertiesToCheck = null)
        {
            var data = new Dictionary<string, object>();
            // Passing false means linked objects are saved only if they have no ID yet; the
            // collections this call returns are not saved by this method.
            GetSavableDataStucture(false, data);
            lastUpdateDate = DateTime.Now;
            lastModificationDate = DateTimeOffset.UtcNow;
            // Dictionary.Add throws on a duplicate key, so the savable structure must not already
            // contain these four names.
            data.Add(nameof(LastUpdateDate), LastUpdateDate);
            data.Add(nameof(LastModificationDate), LastModificationDate);
            data.Add(nameof(CreationDate), DateTime.Now);
            data.Add(nameof(CreatedOnDate), DateTimeOffset.UtcNow);
            var query = core.Database.CreateInsertQuery(schemaName, tableName, data, new[] { "ID" });
            var columnsAndProperties = new Dictionary<string, PropertyData>();
            if(propertiesToCheck == null)
            {
                // ID and the timestamps are left out of the default check because they are
                // regenerated on each call and so would not identify an existing row.
                var ignoredProperties = new[] { nameof(ID), nameof(LastUpdateDate), nameof(CreationDate), 
                    nameof(LastModificationDate), nameof(CreatedOnDate) };
                columnsAndProperties = propertyCollection
                    .Where(p => !ignoredProperties.Contains(p.PropertyName, StringComparer.InvariantCultureIgnoreCase))
                    .ToDictionary(p => p.PropertyName, p => p);
            }
            else
            {
                // Names are matched case-insensitively; a name that is not a property is skipped
                // without error.
                columnsAndProperties = propertyCollection
                    .Where(p => propertiesToCheck.Contains(p.PropertyName, StringComparer.InvariantCultureIgnoreCase))
                    .ToDictionary(p => p.PropertyName, p => p);
            }

            // Keeps only properties that exist as "@Name" parameters of the insert query, so the
            // WHERE clause can reuse the insert's parameter values.
            columnsAndProperties = columnsAndProperties.Where(kvp => query.Values.Keys.Contains("@" + kvp.Key,
                StringComparer.InvariantCultureIgnoreCase)).ToDictionary(x => x.Key, x => x.Value);

            // For properties Code and Name this builds "[Code] = @Code AND [Name] = @Name";
            // columns come from ColumnName while parameters use PropertyName.
            var whereClause = string.Join(" AND ", columnsAndProperties.Keys.Select(p => "[" + columnsAndProperties[p].ColumnName + "] = @" + columnsAndProperties[p].PropertyName));

            // Auto numbering prepends its own statements and parameters, so it must run before the
            // IF NOT EXISTS text is built from query.Query.
            ResolveSpectialCases(query);

            // Result has the form IF NOT EXISTS(SELECT * FROM dbo.T WHERE ...) BEGIN insert END,
            // so the existence test and the insert run as one batch.
            var queryString = "IF NOT EXISTS(SELECT * FROM " + schemaName + "." + tableName + " WHERE " + whereClause + ") BEGIN " + query.Query + " END";

            // Local creation fields are set before the batch runs and are not read back from the
            // database.
            creationDate = DateTime.Now;
            createdOnDate = DateTimeOffset.UtcNow;

            // Date and time parameters go through GetCorrectDate with their property metadata; the
            // same parameter feeds both the WHERE test and the insert.
            foreach (var kvp in columnsAndProperties.Where(kvp => kvp.Value.IsTime || kvp.Value.IsDate))
            {
                query.Values["@" + kvp.Key] = DataAwareObjectHelper.GetCorrectDate((DateTime)query.Values["@" + kvp.Key], kvp.Value);
            }

            var dt = core.Database.FillTable(queryString, query.Values);

            // Rows come back only when the insert branch ran; if a matching row already existed,
            // ID keeps its previous value.
            if (dt.Rows.Count > 0)
            {
                internalID = dt.Rows[0]?.FieldOrDefault<long>("ID") ?? 0;
            }

            if (IsAuditTracked)
            {
                DataAwareAudit.CreateAudit(this, "Insert");
            }
        }

        /// <summary>
        /// Inserts the object when no row matches the compared properties and otherwise updates the
        /// matching rows, then reads back ID and the two local timestamps to tell which happened.
        /// </summary>
        public virtual void Upsert(IEnumerable<string> propertiesToCheck = null)
        {
            var data = new Dictionary<string, object>();
            GetSavableDataStucture(false, data);
            // Both local timestamps get the same instant so that an inserted row has CreationDate
            // equal to LastUpdateDate, which the audit branch below relies on.
            creationDate = lastUpdateDate = DateTime.Now;
            createdOnDate = lastModificationDate = DateTimeOffset.UtcNow;

            data.Add(nameof(LastUpdateDate), LastUpdateDate);
            data.Add(nameof(LastModificationDate), LastModificationDate);
            // The update query is built before the creation dates are added, so an update keeps
            // the stored CreationDate and CreatedOnDate.
            var queryUpdate = core.Database.CreateUpdateQuery(schemaName, tableName, data);
            data.Add(nameof(CreationDate), CreationDate);
            data.Add(nameof(CreatedOnDate), CreatedOnDate);
            // The three names passed last are the same columns the ELSE branch selects and the
            // code reads from the first result row.
            var queryInsert = core.Database.CreateInsertQuery(schemaName, tableName, data, new[]
                { nameof(ID), nameof(CreationDate), nameof(LastUpdateDate) });

            var columnsAndProperties = new Dictionary<string, PropertyData>();

            if (propertiesToCheck == null)
            {
                var ignoredProperties = new[] { nameof(ID), nameof(LastUpdateDate), nameof(CreationDate), 
                    nameof(LastModificationDate), nameof(CreatedOnDate) };
                columnsAndProperties = propertyCollection
                    .Where(p => !ignoredProperties.Contains(p.PropertyName, StringComparer.InvariantCultureIgnoreCase))
                    .ToDictionary(p => p.PropertyName, p => p);
            }
            else
            {
                columnsAndProperties = propertyCollection.Where(p => propertiesToCheck.Contains(p.PropertyName,
                        StringComparer.InvariantCultureIgnoreCase))
                    .ToDictionary(p => p.PropertyName, p => p);
            }

            columnsAndProperties = columnsAndProperties.Where(kvp => queryInsert.Values.Keys.Contains("@" + kvp.Key,
                StringComparer.InvariantCultureIgnoreCase)).ToDictionary(x => x.Key, x => x.Value);

            // This WHERE text is used three times: in the existence test, as the update filter and
            // in the follow-up SELECT.
            var whereClause = string.Join(" AND ", columnsAndProperties.Keys.Select(p => "[" + columnsAndProperties[p].ColumnName + "] = @" + columnsAndProperties[p].PropertyName));
            // Auto-numbering statements are prepended to the insert text only, so they end up
            // inside the IF NOT EXISTS branch.
            ResolveSpectialCases(queryInsert);

            // Semicolons are stripped from the update text so its WHERE clause can be appended.
            // The batch runs with queryInsert.Values alone, so the update's parameter names must
            // match the insert's.
            var upsertSql = $"IF NOT EXISTS(SELECT * FROM {schemaName}.{tableName} WHERE {whereClause}) " +
                    $"\r\nBEGIN {queryInsert.Query} END" +
                    "\r\nELSE" +
                    "\r\nBEGIN " +
                    $"{queryUpdate.Query.Replace(";", "")} WHERE {whereClause}" +
                    $"\r\nSELECT {nameof(ID)}, {nameof(CreationDate)}, {nameof(LastUpdateDate)} " +
                        $"FROM {schemaName}.{tableName} WHERE {whereClause}" +
                    " END";

            foreach (var kvp in columnsAndProperties.Where(kvp => kvp.Value.IsTime || kvp.Value.IsDate))
            {
                queryInsert.Values["@" + kvp.Key] = DataAwareObjectHelper.GetCorrectDate(
                    (DateTime)queryInsert.Values["@" + kvp.Key], kvp.Value);
            }

            // The whole IF/ELSE batch runs as one transactional call.
            var result = core.Database.FillTableAsTransaction(upsertSql, queryInsert.Values, 10);

            // With no returned row, ID and the audit are left untouched.
            if (result.Rows.Count <= 0) return;

            // Rows[0] is the inserted row, or one of the updated rows when several match the WHERE
            // clause.
            internalID = result.Rows[0]?.FieldOrDefault<long>(nameof(ID)) ?? 0;

            if (IsAuditTracked)
            {
                // A missing date falls back to the database's minimum SQL date, which the next
                // check turns into an early return without an audit entry.
                creationDate = result.Rows[0]?.FieldOrDefault<DateTime>(nameof(CreationDate)) ?? core.Database.GetSqlMinDate;
                lastUpdateDate = result.Rows[0]?.FieldOrDefault<DateTime>(nameof(LastUpdateDate)) ?? core.Database.GetSqlMinDate;

                if (creationDate == core.Database.GetSqlMinDate || lastUpdateDate == core.Database.GetSqlMinDate) return;

                // An insert stores equal CreationDate and LastUpdateDate from the instant set
                // above, giving "Insert"; an update keeps an older stored CreationDate, so created
                // at T1 and updated at T2 gives T1 != T2 and "Update".
                var op = creationDate == lastUpdateDate ? "Insert" : "Update";
                DataAwareAudit.CreateAudit(this, op);
            }
        }

        /// <summary>
        /// Saves the current object in the database as an insert or update depending on weather the object was already defined in the database or not.
        /// </summary>
        public virtual void Save(bool saveLinkedData = true)
        {
            var data = new Dictionary<string, object>();
            // With saveLinkedData true, linked objects are saved first; collection properties come
            // back separately and are saved only after this row.
            var delayedSaving = GetSavableDataStucture(saveLinkedData, data);
            data.Add("lastUpdateDate", DateTime.Now);
            data.Add("lastModificationDate", DateTimeOffset.UtcNow);
            lastUpdateDate = DateTime.Now;
            lastModificationDate = DateTimeOffset.UtcNow;
            ConstructedQuery query;
            // Zero or negative ID means no row yet: insert and take the new ID from the first
            // returned row; otherwise update the row whose id equals internalID.
            if (internalID <= 0)
            {
                creationDate = DateTime.Now;
                createdOnDate = DateTimeOffset.UtcNow;
                data.Add("CreationDate", creationDate);
                data.Add("CreatedOnDate", createdOnDate);
                query = core.Database.CreateInsertQuery(SchemaName, TableName, data, new[] { "ID" });
                // Must run after the insert query is built and before it executes, because it
                // prepends auto-number statements and parameters to the query.
                ResolveSpectialCases(query);
                var dt = core.Database.FillTable(query);
                internalID = dt.Rows[0]?.FieldOrDefault<long>("ID") ?? 0;

                if (IsAuditTracked)
                {
                    DataAwareAudit.CreateAudit(this, "Insert");
                }
            }
            else
            {
                query = core.Database.CreateUpdateQuery(SchemaName, TableName, data, new Dictionary<string, object>() { { "id", internalID } });
                // On updates the audit entry is created before the update query runs.
                if (IsAuditTracked)
                {
                    DataAwareAudit.CreateAudit(this, "Update");
                }
                core.Database.Run(query);
            }

            // Each deferred item must be an IList whose elements are DataAwareObject instances, or
            // the casts in these loops throw; children are saved without their own linked data.
            foreach (IList item in delayedSaving)
            {
                foreach (DataAwareObject obj in item)
                {
                    obj.Save(false);
                }
            }
        }

        /// <summary>
        /// Same order of steps as Save, awaiting each database call; deferred children are saved
        /// one at a time, not in parallel.
        /// </summary>
        public virtual async Task SaveAsync(bool saveLinkedData)
        {
            var data = new Dictionary<string, object>();
            var delayedSaving = GetSavableDataStucture(saveLinkedData, data);
            data.Add("lastUpdateDate", DateTime.Now);
            data.Add("lastModificationDate", DateTimeOffset.UtcNow);
            lastUpdateDate = DateTime.Now;
            lastModificationDate = DateTimeOffset.UtcNow;
            ConstructedQuery query;
            if (internalID <= 0)
            {
                creationDate = DateTime.Now;
                createdOnDate = DateTimeOffset.UtcNow;

                data.Add("CreationDate", creationDate);
                data.Add("CreatedOnDate", createdOnDate);
                query = core.Database.CreateInsertQuery(SchemaName, TableName, data, new[] { "ID" });
                ResolveSpectialCases(query);
                var dt = await core.Database.FillTableAsync(query).ConfigureAwait(false);
                internalID = dt.Rows[0]?.FieldOrDefault<long>("ID") ?? 0;

                if (IsAuditTracked)
                {
                    DataAwareAudit.CreateAudit(this, "Insert");
                }
            }
            else
            {
                query = core.Database.CreateUpdateQuery(SchemaName, TableName, data, new Dictionary<string, object>() { { "id", internalID } });
                if (IsAuditTracked)
                {
                    DataAwareAudit.CreateAudit(this, "Update");
                }
                await core.Database.RunAsync(query).ConfigureAwait(false);
            }

            foreach (IList item in delayedSaving)
            {
                foreach (DataAwareObject obj in item)
                {
                    await obj.SaveAsync(false).ConfigureAwait(false);
                }
            }
        }

        #region saving related private methods

        /// <summary>
        /// Only new objects get auto-numbers. Each auto-numbering string property puts its SQL
        /// snippet in front of the query text and adds its parameter, so with properties A then B
        /// the final text is B's snippet, A's snippet, then the insert.
        /// </summary>
        private void ResolveSpectialCases(ConstructedQuery query)
        {
            if (ID <= 0)
            {
                foreach (var autonumberingProperty in propertyCollection.Where(p => p.IsAutoNumberingString).ToArray())
                {
                    // The parameter is built from ColumnName, matching how GetSavableDataStucture
                    // keys the data dictionary.
                    var parameter = "@" + autonumberingProperty.ColumnName;
                    var valueInQuery = query.Values[parameter] as string;
                    // With AutoNumberOnlyOnNullWhitespace set, a value the caller already supplied
                    // is kept and no number is generated; null or blank values still get one.
                    if (autonumberingProperty.AutoNumberOnlyOnNullWhitespace && !string.IsNullOrWhiteSpace(valueInQuery))
                    {
                        continue;
                    }
                    var autoNumberMethod = AutoNumbering.AutonumberController.GetAutoNumberingMethod(
                        autonumberingProperty.AutoNumberTypeName, parameter);
                    query.Query = autoNumberMethod.method + Environment.NewLine + query.Query;
                    query.Values.Add(autoNumberMethod.parameter.Key, autoNumberMethod.parameter.Value);
                }
            }
        }

        /// <summary>
        /// True when the stored LastModificationDate is more than two seconds later than this
        /// object's copy: stored 5 s later gives 5 &gt; 2 and true. An earlier stored value, a gap
        /// of two seconds or less, or a missing row give false.
        /// </summary>
        public bool IsDataChangedInDatabase()
        {
            var query = $"select LastModificationDate from {SchemaName}.{tableName} where id = {ID}";
            var result = core.Database.FillTable(query);

            if (result.Rows.Count > 0)
            {
                return (result.Rows[0].FieldOrDefault<DateTimeOffset>(nameof(LastModificationDate)) - LastModificationDate).TotalSeconds > 2d;
            }

            return false;
        }

        /// <summary>
        /// Converts the class to a savable tabulated structure.
        /// It will convert all complex/DataAware data to IDs with the exception of Enums which will be converted to integers.
        /// </summary>
        protected internal List<object> GetSavableDataStucture(bool saveLinkedData, Dictionary<string, object> data)
        {
            // Keys are column names. Null becomes DBNull, DateTimes are clamped and normalized,
            // XML becomes text and linked objects become their IDs; collection values are returned
            // instead of added.
            var properties = GetReadableProperties().Where(p => p.PropertyName != "ID");
            var delayedSavingLists = new List<object>();

            foreach (var prop in properties)
            {
                if (prop.Ignore || prop.IsNotSaved) continue;

                var propName = prop.ColumnName;
                object propValue = prop.Info.GetValue(this, null);
                if (propValue == null)
                {
                    propValue = DBNull.Value;
                    data.Add(propName, propValue);
                    continue;
                }

                // A boxed Nullable<DateTime> with a value boxes as DateTime, so nullable dates
                // take this path too. Values below the database minimum are raised to it, e.g.
                // DateTime.MinValue becomes GetSqlMinDate.
                if (propValue.GetType() == typeof(DateTime))
                {
                    if ((DateTime)propValue < core.Database.GetSqlMinDate)
                    {
                        propValue = core.Database.GetSqlMinDate;
                    }

                    propValue = DataAwareObjectHelper.GetCorrectDate((DateTime)propValue, prop);
                }

                // XML values are written as their string form.
                if (propValue is DataAwareXml)
                {
                    data.Add(propName, propValue.ToString());
                    continue;
                }

                // Collections get no column; they are returned so the caller can save them after
                // the parent row exists.
                if (prop.IsDataAwareCollection)
                {
                    delayedSavingLists.Add(propValue);
                    continue;
                }

                // Linked objects are replaced by their ID; a value that is not a DataAwareObject
                // is written as DBNull.
                if (prop.IsDataAware)
                {
                    var obj = propValue as DataAwareObject;
                    if (obj == null)
                    {
                        propValue = DBNull.Value;
                    }
                    else
                    {
                        // With saveLinkedData the linked object is saved first; an unsaved one is
                        // inserted even when saveLinkedData is false, so the column holds the ID
                        // its insert returns.
                        if (saveLinkedData)
                        {
                            obj.Save(false);
                        }

                        if (obj.ID <= 0)
                        {
                            obj.Save(false);
                        }

                        propValue = obj.ID;
                    }
                }
                else if (propValue.GetType().Namespace.StartsWith("Pastel.Evolution"))
                {
                    // Values of types from the external namespace checked above are stored as
                    // their own ID property, read by reflection.
                    propValue = propValue.GetType().GetProperty("ID").GetValue(propValue, null);
                }

                // Lazy references store only their ID property value.
                if (prop.IsLazyDataAware)
                {
                    propValue = propValue.GetType().GetProperty("ID").GetValue(propValue, null);
                }


                data.Add(propName, propValue);
            }

            return delayedSavingLists;
        }
        #endregion saving related private methods

        #region Load

        /// <summary>
        /// Loads the current object from the database with the provided ID.
        /// Throws Exception if multiple objects or no objects are returned from the database.
        /// </summary>
        public virtual void Load(long id)
        {
            // Filters on the id column; exactly one row is expected, and zero or several rows
            // throw below.
            var query = core.Database.CreateSelectQuery(SchemaName, TableName, new Dictionary<string, object>() { { "id", id } });
            var table = core.Database.FillTable(query);
            if (table.Rows.Count == 0)
            {
                throw new LordenixDatabaseException(core.Database.Connection, null, "No data was found.", query.Query, query.Values);
            }
            if (table.Rows.Count > 1)
            {
                throw new LordenixDatabaseException(core.Database.Connection, null, "Multiple records found.", query.Query, query.Values);
            }

            LoadFromDataRow(table.Rows[0]);
        }

        /// <summary>
        /// Re-reads the row of a saved object; an object with ID 0 or less is left unchanged.
        /// </summary>
        public virtual void Reload()
        {
            if (ID > 0)
            {
                Load(ID);
            }
        }

        #endregion Load

        /// <summary>
        /// Removes this object's row; unsaved objects return without any database call.
        /// </summary>
        public virtual void Delete()
        {
            var query = CreateDeleteQuery();
            if (query == null)
            {
                return;
            }

            core.Database.Run(query);
        }

        public virtual async Task DeleteAsync()
        {
            var query = CreateDeleteQuery();
            if (query == null)
            {
                return;
            }

            await core.Database.RunAsync(query).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns null for unsaved objects. For audited types it stamps new update times and
        /// writes the Delete audit entry here, before the caller runs the query.
        /// </summary>
        private ConstructedQuery CreateDeleteQuery()
        {
            if (internalID <= 0)
            {
                return null;
            }

            var query = core.Database.CreateDeletionQuery(SchemaName, TableName, new Dictionary<string, object>()
            { { "id", internalID } });
            if (IsAuditTracked)
            {
                lastUpdateDate = DateTime.Now;
                lastModificationDate = DateTimeOffset.UtcNow;
                DataAwareAudit.CreateAudit(this, "Delete");
            }
            return query;
        }

        #region List Retrieval

        /// <summary>
        /// Retrieves a list of type T from the database.
        /// T has to be a type of DataAwareObject and have a public constructor that accepts an LordenixCore object.
        /// Conditions are obtional and could be null for all the data.
        /// </summary>
        /// <typeparam name="T">Class that inherits DataAwareObject and has a constructor that accepts an LordenixCore object</typeparam>
        /// <param name="conditions">Filtering conditions for the SQL query</param>
        public virtual DataAwareCollection<T> GetList<T>(Dictionary<string, object> conditions) where T : IDataAwareObject
        {
            DataAwareCollection<T> result;

            // Null conditions select every row of this type's table; the DataTable is disposed
            // once CreateList has built the objects.
            ConstructedQuery query = conditions == null ? core.Database.CreateSelectQuery(SchemaName, TableName)
                : core.Database.CreateSelectQuery(SchemaName, TableName, conditions);

            using (DataTable table = core.Database.FillTable(query))
            {
                result = CreateList<T>(table);
            }

            return result;
        }

        public virtual async Task<DataAwareCollection<T>> GetListAsync<T>(Dictionary<string, object> conditions) where T : IDataAwareObject
        {
            DataAwareCollection<T> result;
            ConstructedQuery query = conditions == null ? core.Database.CreateSelectQuery(SchemaName, TableName)
                : core.Database.CreateSelectQuery(SchemaName, TableName, conditions);

            using (DataTable table = await core.Database.FillTableAsync(query).ConfigureAwait(false))
            {
                result = CreateList<T>(table);
            }
            return result;
        }

        /// <summary>
        /// Instances are created with this object's own runtime type, not T, and then cast to T, so
        /// T must be assignable from the calling object's type.
        /// </summary>
        private DataAwareCollection<T> CreateList<T>(DataTable table) where T : IDataAwareObject
        {
            DataAwareCollection<T> list = new DataAwareCollection<T>(new List<T>(table.Rows.Count));
            Type objectType = GetType();
            var constructor = GetConstructor();
            // The constructor check runs before the empty-table shortcut, so a type without a core
            // constructor fails even when no rows come back.
            if (constructor == null)
            {
                throw new ApplicationException("The type " + objectType.Name.ToString() + " doesn't contain a public constructor which accepts an argument of type LordenixCore");
            }

            if (table.Rows.Count == 0)
            {
                return list;
            }

            foreach (DataRow row in table.Rows)
            {
                // Each element shares this object's core and is filled with the second
                // LoadFromDataRow flag set to true.
                T element = (T)constructor.Invoke(new object[] { core });
                element.LoadFromDataRow(row, true);
                list.Add(element);
            }
            return list;

        }

        /// <summary>
        /// Retrieves a list of type T from the database.
        /// T has to be a type of DataAwareObject and have a public constructor that accepts an LordenixCore object.
        /// Conditions are obtional and could be null for all the data.
        /// </summary>
        /// <typeparam name="T">Class that inherits DataAwareObject and has a constructor that accepts an LordenixCore object</typeparam>
        public virtual DataAwareCollection<T> GetList<T>() where T : IDataAwareObject
        {
            return GetList<T>(null);
        }

        public virtual async Task<DataAwareCollection<T>> GetListAsync<T>() where T : IDataAwareObject
        {
            return await GetListAsync<T>(null).ConfigureAwait(false);
        }

        /// <summary>
        /// Retrieves a list of DataAwareObjects from the database.
        /// </summary>
        public virtual DataAwareCollection<DataAwareObject> GetList()
        {
            // Yields objects of this instance's runtime type, typed as DataAwareObject.
            return GetList<DataAwareObject>(null);
        }

        public virtual async Task<DataAwareCollection<DataAwareObject>> GetListAsync()
        {
            return await GetListAsync<DataAwareObject>(null).ConfigureAwait(false);
        }

        /// <summary>
        /// Retrieves a list of DataAwareObjects from the database.
        /// Conditions are obtional and could be null for all the data.
        /// </summary>
        /// <param name="conditions">Filtering conditions for the SQL query</param>
        public virtual DataAwareCollection<DataAwareObject> GetList(Dictionary<string, object> conditions)
        {
            return GetList<DataAwareObject>(conditions);
        }

        public virtual async Task<DataAwareCollection<DataAwareObject>> GetListAsync(Dictionary<string, object> conditions)
        {
            return await GetListAsync<DataAwareObject>(conditions).ConfigureAwait(false);
        }

        /// <summary>
        /// Retrieves a DataTable from the database from a Select * SQL query..
        /// </summary>
        public virtual DataTable GetTable()
        {
            return GetTable(null);
        }

        /// <summary>
        /// Retrieves a DataTable from the database.
        /// Conditions are obtional and could be null for all the data.
        /// </summary>
        /// <param name="conditions">Filtering conditions for the SQL query</param>
        public virtual DataTable GetTable(Dictionary<string, object> conditions)
        {
            // Null conditions select every row.
            ConstructedQuery query = conditions != null ? core.Database.CreateSelectQuery(SchemaName, TableName, conditions)
                : core.Database.CreateSelectQuery(SchemaName, TableName);

            return core.Database.FillTable(query);
        }

        public virtual async Task<DataTable> GetTableAsync(Dictionary<string, object> conditions = null)
        {
            ConstructedQuery query = conditions != null ? core.Database.CreateSelectQuery(SchemaName, TableName, conditions)
                : core.Database.CreateSelectQuery(SchemaName, TableName);

            return await core.Database.FillTableAsync(query).ConfigureAwait(false);
        }

        #endregion List Retrieval

        #region Table Creation

        /// <summary>
        /// Returns the mapping needed for table creation.
        /// </summary>
        public virtual TableMapper GetTableMapping()
        {
            // Mapping order: an auto-increment long primary key ID, the four audit date columns,
            // then one column per saved property.
            var mapping = new TableMapper()
            {
                Name = tableName,
                Schema = schemaName,
            };

            var id = new ColumnMapper()
            {
                DataType = typeof(long),
                Name = "ID"
            };
            id.Rules.PrimaryKey = true;
            id.Rules.AutoIncrement = true;
            mapping.Columns.Add(id);

            mapping.Columns.AddRange(new[]
            {
                new ColumnMapper()
                {
                    DataType = typeof(DateTime),
                    Name = nameof(CreationDate)
                },
                new ColumnMapper()
                {
                    DataType = typeof(DateTime),
                    Name = nameof(LastUpdateDate)
                },
                new ColumnMapper()
                {
                    DataType = typeof(DateTimeOffset),
                    Name = nameof(CreatedOnDate)
                },
                new ColumnMapper()
                {
                    DataType = typeof(DateTimeOffset),
                    Name = nameof(LastModificationDate)
                }
            });

            // Ignored and not-saved properties get no column, matching what GetSavableDataStucture
            // writes.
            foreach (var prop in propertyCollection)
            {
                if (prop.Ignore || prop.IsNotSaved) continue;

                var column = new ColumnMapper();
                mapping.Columns.Add(column);
                column.Name = prop.ColumnName;
                // Linked objects are stored as their long ID.
                if (prop.IsDataAware)
                {
                    column.DataType = typeof(long);
                }
                else
                {
                    column.DataType = prop.Info.PropertyType;
                }

                // Every property column is nullable and non-unique; size, Unicode, default and
                // decimal settings come from the property metadata.
                column.Rules.AllowNull = true;
                column.Rules.AutoIncrement = false;
                column.Rules.PrimaryKey = false;
                column.Rules.Size = prop.Size;
                column.Rules.IsUnicode = prop.IsUnicode;
                column.Rules.Unique = false;
                column.Rules.DefaultValue = prop.DefaultValue;
                column.Rules.DecimalPrecision = prop.DecimalPrecision;
                column.Rules.DecimalScale = prop.DecimalScale;
            }
            return mapping;
        }

        #endregion Table Creation

        #region Reflection Helpers

        /// <summary>
        /// Returns the shared cached collection itself, not a copy.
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

        #endregion Reflection Helpers

        /// <summary>
        /// Copies columns into properties by column name; columns without a settable property are
        /// skipped. The second flag controls whether properties of the external namespace are
        /// built.
        /// </summary>
        public virtual void LoadFromDataRow(DataRow row, bool withPastelData = true)
        {
            PropertyCollection props = propertyCollection;
            foreach (DataColumn column in row.Table.Columns)
            {
                string colName = column.ColumnName;
                PropertyData prop;
                if (!props.SettablePropertiesByColumnName.TryGetValue(colName, out prop))
                {
                    continue;
                }

                // Lazy references only receive the ID; no load query runs.
                if (prop.IsLazyDataAware)
                {
                    var value = Activator.CreateInstance(prop.Info.PropertyType, core);
                    value.GetType().GetProperty("ID").SetValue(value, row.FieldOrDefault<long>(colName), null);
                    prop.Info.SetValue(this, value, null);
                }
                else if (prop.IsDataAware)
                {
                    // Linked objects are fully loaded with one extra query each, and Load recurses
                    // into their own links; an ID of zero or less leaves the property unset.
                    DataAwareObject data = Activator.CreateInstance(prop.Info.PropertyType, core) as DataAwareObject;
                    if (data != null)
                    {
                        long id = row.FieldOrDefault<long>(colName);
                        if (id > 0)
                        {
                            data.Load(id);
                            prop.Info.SetValue(this, data, null);
                        }
                    }
                }
                else if (prop.Info.PropertyType.Namespace.StartsWith("Pastel.Evolution"))
                {
                    if (withPastelData)
                    {
                        // External types are constructed from the int ID; zero leaves the property
                        // unset.
                        int id = row.FieldOrDefault<int>(colName);
                        if (id != 0)
                        {
                            object value = Activator.CreateInstance(prop.Info.PropertyType, id);
                            prop.Info.SetValue(this, value, null);
                        }
                    }
                }
                else
                {
                    object value = null;
                    if (row[colName] == DBNull.Value)
                    {
                        // DBNull becomes the type's default, e.g. 0 for int or false for bool, and
                        // null for reference types.
                        if (prop.Info.PropertyType.IsValueType)
                        {
                            value = Activator.CreateInstance(prop.Info.PropertyType);
                        }
                        else
                        {
                            value = null;
                        }
                    }
                    else if (prop.Info.PropertyType.IsEnum)
                    {
                        // Converts the stored integral value to the enum, e.g. 2 to the member
                        // whose value is 2.
                        value = Enum.ToObject(prop.Info.PropertyType, row[colName]);
                    }
                    else if (prop.Info.PropertyType.IsGenericType && (prop.Info.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>)))
                    {
                        // Convert.ChangeType cannot target Nullable<T>, so the underlying type is
                        // used; a stored 5 for an int? becomes a boxed int 5, which SetValue
                        // accepts.
                        value = Convert.ChangeType(row[colName], Nullable.GetUnderlyingType(prop.Info.PropertyType));
                    }
                    else if (prop.IsXmlType)
                    {
                        // XML columns are wrapped in DataAwareXml from their text.
                        value = new DataAwareXml(row[colName].ToString());
                    }
                    else
                    {
                        if (prop.Info.PropertyType == typeof(DateTime))
                        {
                            value = DataAwareObjectHelper.GetCorrectDate((DateTime)row[colName], prop);
                        }
                        else
                        {
                            value = Convert.ChangeType(row[colName], prop.Info.PropertyType);
                        }
                    }

                    prop.Info.SetValue(this, value, null);
                }
            }
            // ID and the four date columns are read directly, independent of the property mapping.
            internalID = row.FieldOrDefault<long>("ID");
            creationDate = row.FieldOrDefault<DateTime>("CreationDate");
            lastUpdateDate = row.FieldOrDefault<DateTime>("LastUpdateDate");
            createdOnDate = row.FieldOrDefault<DateTimeOffset>("CreatedOnDate");
            lastModificationDate = row.FieldOrDefault<DateTimeOffset>("LastModificationDate");
        }

        #region helpers

        /// <summary>
        /// The name is the application prefix plus the class name, or the attribute's name with or
        /// without the prefix; application "My App" and class Invoice give "_as_My_App_Invoice".
        /// </summary>
        protected virtual string GetTableName()
        {
            string tableName;
            TableNameAttribute attrib = this.GetAttributeValue<TableNameAttribute>();
            string prefix = "_as_" + core.ApplicationName.Replace(" ", "_") + "_";
            if (attrib == null)
            {
                tableName = prefix + this.GetType().Name;
            }
            else
            {
                tableName = attrib.AppendPrefix ? prefix + attrib.TableName : attrib.TableName;
            }

            return tableName;
        }

        /// <summary>
        /// Picks the first public constructor with a single parameter whose type accepts this
        /// object's core; CreateList depends on it.
        /// </summary>
        protected virtual ConstructorInfo GetConstructor()
        {
            return GetType().GetConstructors().Where(c => c.GetParameters().Length == 1)
                    .FirstOrDefault(c => c.GetParameters().First().ParameterType.IsInstanceOfType(core));
        }

        private void InitialzeInternalObject()
        {
            tableName = GetTableName();
            var schameNameAttrib = this.GetAttributeValue<TableSchemaNameAttribute>();
            // Schema defaults to dbo when no schema attribute is present.
            schemaName = schameNameAttrib == null ? "dbo" : schameNameAttrib.SchemaName;

            IsAuditTracked = this.GetAttributeValue<AuditAttribute>() != null;

            internalID = 0;
            // The static cache is created on first use by any instance.
            if (sharedStorage == null)
            {
                sharedStorage = new SafeDictionary<string, PropertyCollection>();
            }
        }

        /// <summary>
        /// Reuses the cached collection when present; otherwise builds it, lets the subclass filter
        /// it, caches it and creates tables, so table creation happens only for the first instance
        /// of each cache key.
        /// </summary>
        private void LoadPropertyFormat()
        {
            PropertyCollection props = sharedStorage[storagePrefix + GetType().FullName];

            // A null lookup result is treated as a cache miss.
            if (props != null)
            {
                propertyCollection = props;
                return;
            }

            propertyCollection = new PropertyCollection(GetType());
            // Filtering runs before caching, so its result applies to every later instance with
            // the same key.
            FilterOptionalProperties();
            sharedStorage[storagePrefix + GetType().FullName] = propertyCollection;

            if (this.GetAttributeValue<DisableTableBuildAttribute>() == null)
            {
                core.Database.CreateTable(GetTableMapping());
                // Each many-to-many property also gets its link table and its foreign type's
                // table; the foreign type must have a constructor that takes the core.
                GetProperties().Where(p => p.IsManyToMany).ToList().ForEach(p =>
                {
                    core.Database.CreateTable(new ManyFormatter(LinkedLordenixCore, p.ParentType, this.GetType(),
                        p.ForeignType).GetTableMapping(LinkedLordenixCore));
                    var obj = Activator.CreateInstance(p.ForeignType, core) as DataAwareObject;
                    core.Database.CreateTable(obj.GetTableMapping());
                });
            }

            if (IsAuditTracked)
                DataAwareAudit.CreateAuditTable(this);
        }

        /// <summary>
        /// Returns every property name in collection order; overrides can narrow it, as can
        /// GetVisibleSelectorColumn below.
        /// </summary>
        public virtual IEnumerable<string> GetVisibleOverviewColumns()
        {
            var list = new List<string>();
            foreach (var pd in propertyCollection)
            {
                list.Add(pd.PropertyName);
            }

            return list;
        }

        public virtual IEnumerable<string> GetVisibleSelectorColumn()
        {
            var list = new List<string>();
            foreach (var pd in propertyCollection)
            {
                list.Add(pd.PropertyName);
            }

            return list;
        }

        /// <summary>
        /// Objects of different runtime types are never equal; with ID 0 reference equality
        /// applies, otherwise equal IDs mean equal objects.
        /// </summary>
        public override bool Equals(object obj)
        {
            DataAwareObject other = obj as DataAwareObject;
            if (other == null)
            {
                return false;
            }

            if (other.GetType() == this.GetType())
            {
                if (this.ID == 0)
                {
                    return base.Equals(obj);
                }
                else
                {
                    return other.ID == ID;
                }
            }

            return false;
        }

        /// <summary>
        /// Same runtime type and ID give the same hash, matching Equals for saved objects.
        /// </summary>
        public override int GetHashCode()
        {
            return this.GetType().GetHashCode() + ID.GetHashCode();
        }

        /// <summary>
        /// Gives "Name - (Description)" when both are set, e.g. "Widget - (Blue)"; the description
        /// alone when the name is missing or null; the name alone without a description property;
        /// null when neither property exists.
        /// </summary>
        public override string ToString()
        {
            string result = null;
            if (this.propertyCollection.DefaultNameProperty.Info != null)
            {
                result = this.propertyCollection.DefaultNameProperty.Info.GetValue(this, null)?.ToString();
            }
            if (this.propertyCollection.DefaultDescriptionProperty.Info != null)
            {
                if (result != null)
                    result += string.Format(" - ({0})", this.propertyCollection.DefaultDescriptionProperty.Info.GetValue(this, null));
                else
                    result = string.Format("{0}", this.propertyCollection.DefaultDescriptionProperty.Info.GetValue(this, null));

            }
            return result;
        }

        public string GetName()
        {
            string result = null;
            if (this.propertyCollection.DefaultNameProperty.Info != null)
            {
                result = this.propertyCollection.DefaultNameProperty.Info.GetValue(this, null)?.ToString();
            }

            return result;
        }

        /// <summary>
        /// A null description value formats as an empty string.
        /// </summary>
        public string GetDescription()
        {
            string result = null;

            if (this.propertyCollection.DefaultDescriptionProperty.Info != null)
            {
                result = string.Format("{0}", this.propertyCollection.DefaultDescriptionProperty.Info.GetValue(this, null));
            }

            return result;
        }

        #endregion helpers

        /// <summary>
        /// Hook called once per cache key, before the collection is cached; the default keeps all
        /// properties.
        /// </summary>
        protected virtual void FilterOptionalProperties()
        {
        }
    }
}
