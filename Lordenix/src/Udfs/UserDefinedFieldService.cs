/*
 * Manages user-defined fields, which are extra columns added at runtime to existing SQL Server
 * tables, each described by a metadata row. A field's column name is a two-letter type prefix from
 * typePrefixPairs followed by its field name. CreateColumn, AlterUdf, SaveUdfs, SaveNonDAOUdfs and
 * GetColumnName all build names this way, so the prefix and the stored metadata must stay in step.
 * Creating a field adds the column first and saves the metadata second. Value reads and writes
 * start from GetUdfsForTable, which lists the visible definitions for a table, then select or
 * update the prefixed columns of the row that matches the model's primary keys. Schema and save
 * methods report failure through ActionResult values, while id, null and validation checks throw.
 */
using Lordenix.DataAwareObject;
using Lordenix.Dependency;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using Lordenix.Models;
using Lordenix.Udfs;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Lordenix.Udfs
{
    public class UserDefinedFieldService : ITransientDependency
    {
        /// <summary>
        /// Maps each data type to the column-name prefix: an Integer field "Weight" is stored in
        /// column "uiWeight". All four date-like types share "ut", so the column name alone cannot
        /// tell them apart; DataType in the metadata decides how values are treated.
        /// </summary>
        public static readonly Dictionary<UdfDataType, string> typePrefixPairs = new Dictionary<UdfDataType, string>
        {
            { UdfDataType.Integer, "ui" },
            { UdfDataType.Boolean, "ub" },
            { UdfDataType.Double, "ud" },
            { UdfDataType.String, "uc" },
            { UdfDataType.Date, "ut" },
            { UdfDataType.DateTimeOffset, "ut" },
            { UdfDataType.PureDate, "ut" },
            { UdfDataType.PureTime, "ut" },
            { UdfDataType.Lookup, "ul" },
        };
        /// <summary>
        /// Supplies the Database used for every query and statement here.
        /// </summary>
        private readonly LordenixCore core;

        public UserDefinedFieldService(LordenixCore lordenixCore)
        {
            core = lordenixCore;
        }

        public ActionResult<UserDefinedField> CreateUdf(UserDefinedField udf)
        {
            // A null or whitespace field name skips all work and still returns a valid result
            // holding the unchanged udf.
            if (!string.IsNullOrWhiteSpace(udf.FieldName))
            {
                // Spaces become underscores before the column is created, so the column and the
                // saved metadata carry the same name, e.g. "Due Date" becomes "Due_Date".
                udf.FieldName = udf.FieldName.Replace(" ", "_");
                // The column is created before the metadata is saved; if creation fails, no
                // metadata row is written.
                var result = CreateColumn(udf);
                if (!result.Valid)
                {
                    return result.Message.ReturnFailedMessage(udf, result.Exception);
                }

                try
                {
                    // Saves only when no row exists with the same FieldName and DataBaseTableName
                    // pair. If this throws, the column added above stays on the table, and the
                    // returned message says so.
                    udf.SaveIfNotExists(new[] { "FieldName", "DataBaseTableName" });
                }
                catch (Exception ex)
                {
                    return ("Additional column " + udf.PrefixFieldName + " created on table " + udf.DataBaseTableName + ", but could not save UDF!").ReturnFailedMessage(udf, ex);
                }
            }

            return udf.ReturnValid();
        }

        public ActionResult<UserDefinedField> AlterUdf(UserDefinedField udf)
        {
            // Maps each data type to its SQL type. The Double and String types are sized from the
            // udf: DecimalPlaces 2 gives "decimal (18, 2)" and FieldSize 50 gives "VarChar(50)".
            // It must match the map in CreateColumn so that altering keeps the same type family.
            var columnType = new Dictionary<UdfDataType, string>
            {
                { UdfDataType.Integer, "int" },
                { UdfDataType.Boolean, "bit" },
                { UdfDataType.Double, "decimal (18, " + udf.DecimalPlaces + ")" },
                { UdfDataType.String, "VarChar(" + udf.FieldSize + ")" },
                { UdfDataType.Date, "datetime" },
                { UdfDataType.DateTimeOffset, "datetimeoffset(7)" },
                { UdfDataType.PureDate, "datetimeoffset(7)" },
                { UdfDataType.PureTime, "datetimeoffset(7)" },
                { UdfDataType.Lookup, "VarChar(255)" }
            };

            string columnName = typePrefixPairs[udf.DataType] + udf.FieldName;
            string tableName = udf.DataBaseTableName;

            string defaultValue = udf.DefaultValue;
            string nullOrNot = "NULL";

            // Finds the name of the default constraint currently bound to the column, if any. That
            // constraint has to be dropped before ALTER COLUMN can change the column.
            string checkDefault = @"
select top 1 d.name --, d.definition
  from sys.all_columns c
  join sys.tables t on t.object_id = c.object_id
  join sys.default_constraints d on c.default_object_id = d.object_id
where t.name = @TableName
  and c.name = @ColumnName
  and d.type_desc='DEFAULT_CONSTRAINT'
";
            var columnParameters = new Dictionary<string, object>
            {
                { "@TableName", tableName },
                { "@ColumnName", columnName }
            };

			string defaultConstraintName = core.Database.RunScalar<string>(checkDefault, columnParameters);

            // With no existing default constraint this is empty and nothing is dropped.
            string dropDefaultSQl = string.IsNullOrEmpty(defaultConstraintName)?
                string.Empty: "ALTER TABLE " + QuoteIdentifier(tableName) + " DROP CONSTRAINT " + QuoteIdentifier(defaultConstraintName);

            string addDefaultSQL = string.Empty;
            string fillNullsSQL = string.Empty;
            // The forced path makes the column NOT NULL and attaches the default value as a new
            // constraint.
            if (udf.ForceValue && udf.ForceValue)
            {
                nullOrNot = "NOT NULL";

                if (udf.DefaultValue == null)
                    throw new ArgumentNullException("UDF: When forced value, default value cannot be ampty;");

                //with the default value being added, the value needs to be wrapped in quotations as a literal. 
                defaultValue = "'" + defaultValue.Replace("'", "''") + "'";

                addDefaultSQL = "ALTER TABLE " + QuoteIdentifier(tableName) + " ADD DEFAULT " + defaultValue + " FOR " + QuoteIdentifier(columnName) + ";";
                // Existing NULLs are filled with the default, passed as a parameter, before the
                // column becomes NOT NULL; otherwise the ALTER COLUMN would fail on rows that
                // still hold NULL.
                fillNullsSQL = "UPDATE " + QuoteIdentifier(tableName) + " SET " + QuoteIdentifier(columnName) + " = @DefaultValue WHERE " + QuoteIdentifier(columnName) + " IS NULL";
                columnParameters.Add("@DefaultValue", udf.DefaultValue);
            }

            // The order inside the batch is: drop the old default, fill NULLs, alter the type and
            // nullability, then add the new default. When ForceValue is false, the fill and add
            // fragments are empty and the column becomes NULL-able. If the column is missing,
            // RAISERROR with severity 16 makes Run throw, so the catch below returns a failure and
            // the metadata is not saved.
            string createSql = @"IF EXISTS (
	SELECT *
    FROM   INFORMATION_SCHEMA.COLUMNS
	WHERE  TABLE_NAME = @TableName
		AND COLUMN_NAME = @ColumnName
)
BEGIN
	" + dropDefaultSQl + @";
	" + fillNullsSQL + @";
	ALTER TABLE " + QuoteIdentifier(tableName) + @"	ALTER COLUMN " + QuoteIdentifier(columnName) + " " + columnType[udf.DataType] + " " + nullOrNot + @";
	" + addDefaultSQL + @";
END
ELSE
	RAISERROR('Column not found', 16, 1);";

            try
            {
                core.Database.Run(createSql, columnParameters);
                udf.Save(true);
            }
            catch (Exception ex)
            {
                return "Could not change additional field".ReturnFailedMessage(udf, ex);
            }

            return udf.ReturnValid();
        }

        public IEnumerable<UserDefinedField> GetAllUdfs()
        {
            // Reads every stored definition through the data-aware object's list call, including
            // ones hidden by Delete.
            return new UserDefinedField(core).GetList<UserDefinedField>();
        }

        public ActionResult<bool> CreateColumn(UserDefinedField udf)
        {
            // Forced fields need a default value because the column is added NOT NULL. The
            // non-forced path sets the default to the text "NULL" only so that the quoting below
            // never sees a null string; that value is not used for NULL columns.
            var nullOrNot = string.Empty;
            string defaultValue = udf.DefaultValue;
            if (udf.ForceValue)
            {
                nullOrNot = "NOT NULL";

                if (udf.DefaultValue == null)
                    throw new ArgumentNullException("UDF: When forced value, default value cannot be empty;");
            }
            else
            {
                nullOrNot = "NULL";
                defaultValue = "NULL";
            }

            // Kept in line with the type map in AlterUdf; a data type missing from either map
            // raises KeyNotFoundException there.
            var columnType = new Dictionary<UdfDataType, string>
            {
                { UdfDataType.Integer, "int" },
                { UdfDataType.Boolean, "bit" },
                { UdfDataType.Double, "decimal (18, " + udf.DecimalPlaces + ")" },
                { UdfDataType.String, "VarChar(" + udf.FieldSize + ")" },
                { UdfDataType.Date, "datetime" },
                { UdfDataType.DateTimeOffset, "datetimeoffset(7)" },
                { UdfDataType.PureTime, "datetimeoffset(7)" },
                { UdfDataType.PureDate, "datetimeoffset(7)" },
                { UdfDataType.Lookup, "VarChar(255)" }
            };

            // Every listed type has its default wrapped as a quoted literal with inner quotes
            // doubled; SQL Server converts the string to the column type, e.g. '5' for an int
            // column.
            switch (udf.DataType)
            {
                case UdfDataType.Integer:
                case UdfDataType.Double:
                case UdfDataType.String:
                case UdfDataType.Lookup:
                case UdfDataType.Boolean:
                case UdfDataType.Date:
                case UdfDataType.DateTimeOffset:
                case UdfDataType.PureTime:
                case UdfDataType.PureDate:
                    defaultValue = "'" + defaultValue.Replace("'", "''") + "'";
                    break;
            }

            // IF NOT EXISTS makes the call idempotent: if the prefixed column already exists,
            // nothing runs and the result is still valid. WITH VALUES writes the default into
            // existing rows, which lets a NOT NULL column be added to a populated table.
            string createSql = @"IF NOT EXISTS (
	SELECT *
    FROM   INFORMATION_SCHEMA.COLUMNS
	WHERE  TABLE_NAME = @TableName
		AND COLUMN_NAME = @ColumnName
)
BEGIN
	ALTER TABLE " + QuoteIdentifier(udf.DataBaseTableName) + @"
	ADD " + QuoteIdentifier(typePrefixPairs[udf.DataType] + udf.FieldName) + " " +
               columnType[udf.DataType] + " " + nullOrNot + " " + (nullOrNot == "NOT NULL" ? "DEFAULT " + defaultValue + " WITH VALUES" : "") + @"
END";
            // The existence check receives table and column names as parameters; the ALTER TABLE
            // text uses QuoteIdentifier instead, because identifiers cannot be parameters.
            var createParameters = new Dictionary<string, object>
            {
                { "@TableName", udf.DataBaseTableName },
                { "@ColumnName", typePrefixPairs[udf.DataType] + udf.FieldName }
            };

            try
            {
                core.Database.Run(createSql, createParameters);
            }
            catch (Exception ex)
            {
                return ("Failed creation of column " + typePrefixPairs[udf.DataType] + udf.FieldName +
                    " in table " + udf.DataBaseTableName).ReturnFailedMessage(false, ex);
            }

            return true.ReturnValid();
        }

        /// <summary>
        /// Lists every user table name from sys.tables, in the order the query returns them.
        /// </summary>
        public IEnumerable<string> GetAllTables()
        {
            var tableNames = new List<string>();

            var allTables = @"Select name from sys.tables";

            foreach (DataRow row in core.Database.FillTable(allTables).Rows)
            {
                tableNames.Add(row.FieldOrDefault<string>("name"));
            }

            return tableNames;
        }

        public List<Type> GetUdfModelTypes()
        {
            return ReflectionHelpers.GetTypesImplementingInterface(typeof(IUserDefinedFieldModel), true);
        }

        public ActionResult<TModel> LoadUdfs<TModel>(TModel model) where TModel : IUserDefinedFieldModel
        {
            // Only visible definitions for the model's table are used.
            var udfs = GetUdfsForTable(model.TableName);

            if (udfs.Any())
            {
                // Keys are the prefixed column names and values are the plain field names.
                // ToDictionary throws if two definitions map to the same column.
                var udfColumnNames = udfs.ToDictionary<UserDefinedField, string, string>(udf => GetColumnName(udf),
                    udf => udf.FieldName);

                var columnNames = udfColumnNames.Keys.Join(", ");
                // The WHERE text and its parameters both come from model.PrimaryKeys, so their
                // names match, e.g. "ID= @ID" with "@ID".
                var whereClause = GetWhereClause(model);
                var whereClauseValues = GetWhereClauseValues(model);

                var dtUdfValues = core.Database.FillTable(
                    "SELECT " + columnNames +
                    " FROM [" + model.TableName + "] WHERE " + whereClause,
                    whereClauseValues
                );
                if (dtUdfValues.Rows.Count == 0)
                {
                    return "Could not find the row to load the udfs for.".ReturnFailedMessage(model);
                }

                // Only the first matching row is read. Columns that are NULL in SQL come back as
                // DBNull.Value, not null.
                model.Udfs = udfColumnNames.ToDictionary(cn => cn.Value, cn => dtUdfValues.Rows[0][cn.Key]);
            }
            else
            {
                // A table with no visible fields gets an empty dictionary and no query is run.
                model.Udfs = new Dictionary<string, object>();
            }

            return model.ReturnValid();
        }

        /// <summary>
        /// Same steps as LoadUdfs, except the row fetch is awaited; the definition lookup is still
        /// synchronous.
        /// </summary>
        public async Task<ActionResult<TModel>> LoadUdfsAsync<TModel>(TModel model) where TModel : IUserDefinedFieldModel
        {
            var udfs = GetUdfsForTable(model.TableName);

            if (udfs.Any())
            {
                var udfColumnNames = udfs.ToDictionary<UserDefinedField, string, string>(udf => GetColumnName(udf), udf => udf.FieldName);

                var columnNames = udfColumnNames.Keys.Join(", ");
                var whereClause = GetWhereClause(model);
                var whereClauseValues = GetWhereClauseValues(model);

                var dtUdfValues = await core.Database.FillTableAsync(
                    "SELECT " + columnNames +
                    " FROM [" + model.TableName + "] WHERE " + whereClause,
                    whereClauseValues
                );
                if (dtUdfValues.Rows.Count == 0)
                {
                    return "Could not find the row to load the udfs for.".ReturnFailedMessage(model);
                }

                model.Udfs = udfColumnNames.ToDictionary(cn => cn.Value, cn => dtUdfValues.Rows[0][cn.Key]);
            }
            else
            {
                model.Udfs = new Dictionary<string, object>();
            }

            return model.ReturnValid();
        }

        public ActionResult<TModel> SaveUdfs<TModel>(TModel model) where TModel : IUserDefinedFieldModel
        {
            // Nothing to write: the result is valid and no database call is made.
            if (model.Udfs == null || model.Udfs.Count == 0)
            {
                return model.ReturnValid();
            }

            var allUdfs = GetUdfsForTable(model.TableName);
            // allUdfs already contains only IsVisible rows from GetUdfsForTable. Keys in
            // model.Udfs are matched to these names case-insensitively.
            var allVisibleUdfsFieldnames = allUdfs.Where(udf => udf.IsVisible).Select(udf => udf.FieldName);

            var visibleUdfs = model.Udfs.Where(udf => allVisibleUdfsFieldnames.Select(f => f.ToLower()).Contains(udf.Key.ToLower()))
                .ToDictionary(
                    udf => udf.Key.First().ToString().ToUpper() + udf.Key.Substring(1),
                    udf =>
                    {
                        if (udf.Value == null)
                        {
                            return null;
                        }
                        // The lookup always finds a definition here, since the key passed the
                        // visible-name filter above.
                        var type = allUdfs.FirstOrDefault(u => u.FieldName.ToLower() == udf.Key.ToLower()).DataType;
                        // Date-like values are stored as DateTimeOffset in local time. A DateTime
                        // is first cast to DateTimeOffset, which treats an unspecified kind as
                        // local, and then converted; DBNull passes through unchanged.
                        if ((type == UdfDataType.DateTimeOffset) || (type == UdfDataType.PureDate) || (type == UdfDataType.PureTime))
                        {
                            if (udf.Value is DateTimeOffset)
                            {
                                return ((DateTimeOffset)udf.Value).ToLocalTime();
                            }
                            if (udf.Value is DBNull)
                            {
                                return udf.Value;
                            }
                            return ((DateTimeOffset)(DateTime)udf.Value).ToLocalTime();
                        }
                        return udf.Value;
                    });

            // Builds "uiWeight= @Weight,ucColor= @Color"; each prefix is taken from the matching
            // definition's DataType.
            var columnNamesValues = string.Join(",", visibleUdfs.Select(
                kvp => typePrefixPairs[allUdfs.FirstOrDefault(u => u.FieldName.ToLower() == kvp.Key.ToLower()).DataType] + kvp.Key + "= @" + kvp.Key)
            );

            var whereClause = GetWhereClause(model);

            var statement = "UPDATE [" + model.TableName + "] SET " + columnNamesValues + " WHERE " + whereClause;
            // UDF values and primary key values share one parameter set, so a UDF key must differ
            // from every primary key name or ToDictionary throws.
            var parameters = visibleUdfs.Concat(model.PrimaryKeys).ToDictionary(kvp => "@" + kvp.Key, kvp => kvp.Value);

            try
            {
                core.Database.Run(statement, parameters);
            }
            catch (Exception)
            {
                // Any database error is turned into a failed result; the exception is not
                // attached.
                return "Couldn't save the user defined fields.".ReturnFailedMessage(model);
            }

            return model.ReturnValid();
        }

        public ActionResult<bool> SaveNonDAOUdfs(Dictionary<UserDefinedField, object> udfValues, KeyValuePair<string, int> primaryKey)
        {
            string tableName = string.Empty;
            try
            {
                // The table name comes from the first entry, so every entry must belong to the
                // same table. A null or empty dictionary leaves tableName null and ends with the
                // "No tablename" result.
                tableName = udfValues?.FirstOrDefault().Key?.DataBaseTableName;

                if (string.IsNullOrWhiteSpace(tableName))
                {
                    return new ActionResult<bool>("No tablename", false);
                }
            }
            catch (Exception ex)
            {
                return "Couldn't save the user defined fields".ReturnFailedMessage(false, ex);
            }

            var udfColumnNamesValues = string.Join(",", udfValues.Select(
                    kvp => typePrefixPairs[kvp.Key.DataType] + kvp.Key.FieldName + "= @" + kvp.Key.FieldName));

            // The key column name and its int value are written straight into the SQL text; only
            // the UDF values are passed as parameters, named after each FieldName.
            var statement = $"UPDATE [{tableName}] SET {udfColumnNamesValues} WHERE {primaryKey.Key}={primaryKey.Value}";

            var parameters = udfValues.ToDictionary(kvp => "@" + kvp.Key.FieldName, kvp => kvp.Value);

            try
            {
                core.Database.Run(statement, parameters);
            }
            catch (Exception ex)
            {
                return "Couldn't save the user defined fields.".ReturnFailedMessage(false, ex);
            }

            return true.ReturnValid();
        }

        public ActionResult<string> GetPrimaryKeyColumn(string tableName)
        {
            // Joins primary key constraints to their key columns for the given table. RunScalar
            // returns only the first column of the first row, so a composite key yields one of its
            // columns.
            string pkIdentifer = @"
SELECT INF.COLUMN_NAME
FROM SYS.objects SYS
LEFT JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE INF ON OBJECT_NAME(SYS.parent_object_id) = INF.TABLE_NAME AND SYS.name = INF.CONSTRAINT_NAME
WHERE SYS.type_desc ='PRIMARY_KEY_CONSTRAINT'
AND INF.TABLE_NAME = @TableName
";

            try
            {
                var pk = core.Database.RunScalar<string>(pkIdentifer, new Dictionary<string, object> { { "@TableName", tableName } });
                // A table without a primary key gives a failed result carrying an empty string.
                if (string.IsNullOrEmpty(pk))
                {
                    return ("Primary key column for " + tableName + " does not exist?").ReturnFailedMessage(string.Empty);
                }

                return pk.ReturnValid();
            }
            catch (Exception e)
            {
                return new ActionResult<string>(string.Empty, "Error retrieving primary key column for " + tableName + ".", e);
            }
        }

        private string GetColumnNameFromUdfKey(IEnumerable<UserDefinedField> udfs, string key)
        {
            // The match is exact and case-sensitive, unlike the case-insensitive matching in
            // SaveUdfs.
            var udf = udfs.FirstOrDefault(u => u.FieldName == key);
            if (udf == null)
            {
                throw new ValidationException($"The udf with key {key} was not found");
            }

            return GetColumnName(udf);
        }

        private string GetColumnName(UserDefinedField udf)
        {
            return typePrefixPairs[udf.DataType] + udf.FieldName;
        }

        /// <summary>
        /// Wraps a name in brackets and doubles any closing bracket, so "Order]x" becomes
        /// "[Order]]x]".
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        public UserDefinedField GetById(long udfId)
        {
            // Ids start at 1; zero and negative ids throw before any load.
            if (udfId <= 0)
            {
                throw new ArgumentOutOfRangeException("udfId cannot be less then 1.");
            }
            var udf = new UserDefinedField(core);
            udf.LoadById(udfId);
            return udf;
        }

        public UserDefinedField Delete(long id)
        {
            if (id < 1)
            {
                throw new ArgumentOutOfRangeException("id cannot be less then 1.");
            }
            var udf = GetById(id);
            // A soft delete: the column and its data stay on the table, but GetUdfsForTable no
            // longer returns the field, so loads and saves skip it.
            udf.IsVisible = false;
            udf.Save();
            return udf;
        }

        public UserDefinedField Update(long id, UserDefinedField udf)
        {
            if (id < 1)
            {
                throw new ArgumentOutOfRangeException("id cannot be less then 1.");
            }
            if (udf == null)
            {
                throw new ArgumentNullException("udf");
            }

            // Counts other definitions (ID differs) that already use this FieldName on the same
            // table. Any match blocks the save.
            var count = core.Database.RunScalar<int>("SELECT COUNT(*) FROM _as_UserDefinedFields WHERE FieldName = @FieldName AND DataBaseTableName = @DataBaseTableName AND ID <> @ID",
                    new Dictionary<string, object>
                    {
                        {"FieldName", udf.FieldName},
                        {"DataBaseTableName", udf.DataBaseTableName },
                        {"ID", udf.ID}
                    });
            if (count > 0)
            {
                throw new ValidationException($"The field {udf.FieldName} already exists as UDF on the table {udf.DataBaseTableName}. Saving is not allowed");
            }

            udf.Save();
            return udf;
        }

        public IEnumerable<UserDefinedField> GetUdfsForTable(string tableName)
        {
            // Selects only visible definitions for one table. The metadata table name is read from
            // a fresh UserDefinedField instance.
            string DEFAULT_SQL = @"SELECT FieldName, Description, FieldSize, ForceValue, DataBaseTableName, PageName, PageIndex, SortOrder, DataType, DefaultValue, IsVisible, DataValues, DecimalPlaces " +
                                          "FROM dbo." + new UserDefinedField(core).TableName + " rud WHERE DataBaseTableName = @TableName AND IsVisible = 1";

            // The query runs once, here. The Select below is deferred, so each enumeration of the
            // result builds new UserDefinedField objects from the same DataTable.
            var dataTable = core.Database.FillTable($"{DEFAULT_SQL}", new Dictionary<string, object> { { "@TableName", tableName } });
            return dataTable.AsEnumerable().Select(dr =>
                new UserDefinedField(core)
                {
                    DefaultValue = dr.FieldOrDefault<string>("DefaultValue"),
                    FieldName = dr.FieldOrDefault<string>("FieldName"),
                    Description = dr.FieldOrDefault<string>("Description"),
                    FieldSize = dr.FieldOrDefault<int>("FieldSize"),
                    ForceValue = dr.FieldOrDefault<bool>("ForceValue"),
                    DataBaseTableName = dr.FieldOrDefault<string>("DataBaseTableName"),
                    PageName = dr.FieldOrDefault<string>("PageName"),
                    PageIndex = dr.FieldOrDefault<int>("PageIndex"),
                    SortOrder = dr.FieldOrDefault<int>("SortOrder"),
                    IsVisible = dr.FieldOrDefault<bool>("IsVisible"),
                    DataType = (UdfDataType)dr.FieldOrDefault<int>("DataType"),
                    DataValues = dr.FieldOrDefault<string>("DataValues"),
                    DecimalPlaces = dr.FieldOrDefault<int>("DecimalPlaces")
                });
        }

        public ActionResult<UserDefinedField> CheckNewFieldNameUdf(UserDefinedField udfCheck)
        {
            // Only visible definitions are checked, with an exact name match. A name held by a
            // field hidden through Delete therefore passes this check.
            var udfParent = GetUdfsForTable(udfCheck.DataBaseTableName).FirstOrDefault(udf => udf.FieldName == udfCheck.FieldName && udf.DataBaseTableName == udfCheck.DataBaseTableName);
            if (udfParent != null)
            {
                return ("Fieldname " + udfCheck.PrefixFieldName + " in use for table " + udfCheck.DataBaseTableName + ".").ReturnFailedMessage(udfCheck);
            }
            return udfCheck.ReturnValid();
        }

        public void LoadFromDataRow(IEnumerable<UserDefinedField> udfs, IUserDefinedFieldModel udfModel, DataRow dr)
        {
            // The row must contain the prefixed columns; values are keyed by plain FieldName, as
            // in LoadUdfs.
            udfModel.Udfs = udfs.ToDictionary(udf => udf.FieldName, udf => dr.FieldOrDefault<object>(GetColumnName(udf)));
        }

        /// <summary>
        /// Takes full prefixed column names and returns the row with the given ID, with each column
        /// aliased to its name minus the two-letter prefix. An empty list returns an empty table
        /// without touching the database.
        /// </summary>
        public DataTable GetUdfValues(long id, string tableName, IEnumerable<string> columnNames)
        {
            if (!columnNames.Any())
            {
                return new DataTable();
            }

            var checkIfTableExistsSql = "IF EXISTS ( SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @TableName ) SELECT 1 ELSE SELECT 0";
            var checkIfTableExistsParameters = new Dictionary<string, dynamic> { { "@TableName", tableName } };
            var doesTableExist = core.Database.RunScalar<int>(checkIfTableExistsSql, checkIfTableExistsParameters) == 1;
            if (doesTableExist)
            {
                var or = "";
                var udfsSqlSelect = "";
                // Build the coullumns with OR Between
                foreach (var columnName in columnNames)
                {
                    // Separators are added before every name that differs from the first, which
                    // yields "COLUMN_NAME = 'a' OR COLUMN_NAME = 'b'".
                    if (columnName != columnNames.First())
                    {
                        or += " OR ";
                        udfsSqlSelect += ", ";
                    }

                    or += "COLUMN_NAME = '" + columnName.Replace("'", "''") + "'";
                    // Substring(2) strips the type prefix for the alias, e.g. "uiWeight" AS
                    // "Weight".
                    udfsSqlSelect += "[" + columnName + "] AS [" + columnName.Substring(2) + "]";
                }
                // The number of matching columns must equal the number of requested names. For
                // example, asking for uiWeight and ucColor when only uiWeight exists gives 1
                // versus 2, and the method throws.
                var checkIfColumnsExistsSql = "IF ( ( SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @TableName AND (" + or + ") ) = @NumberOfColumns ) SELECT 1 ELSE SELECT 0";
                var checkIfColumnsExistsParameters = new Dictionary<string, dynamic> {
                            { "@TableName", tableName },
                            { "@NumberOfColumns", columnNames.Count() }
                };
                var doesColumnsExists = core.Database.RunScalar<int>(checkIfColumnsExistsSql, checkIfColumnsExistsParameters) == 1;
                if (doesColumnsExists)
                {
                    // The table must have an ID column, since the row is selected by ID.
                    var udfsSql = "SELECT " + udfsSqlSelect + " FROM " + tableName + " WHERE ID = @ID";
                    var udfsParameters = new Dictionary<string, dynamic>
                        {
                            { "@ID", id},
                        };
                    var udfsDataTable = core.Database.FillTable(udfsSql, udfsParameters);

                    return udfsDataTable;
                }
                else
                {
                    throw new ValidationException("Something went wrong");
                }
            }
            else
            {
                throw new ValidationException("Something went wrong");
            }
        }

        private string GetWhereClause(IUserDefinedFieldModel model)
        {
            // Joins one equality per primary key with AND, e.g. keys ID and Company give "ID= @ID
            // AND Company= @Company".
            return string.Join(
                " AND ",
                model.PrimaryKeys.Select(kvp => kvp.Key + "= @" + kvp.Key)
            );
        }

        private Dictionary<string, object> GetWhereClauseValues(IUserDefinedFieldModel model)
        {
            // Produces the parameters named in GetWhereClause, with "@" added to each key.
            return model.PrimaryKeys.ToDictionary(kvp => "@" + kvp.Key, kvp => kvp.Value);
        }
    }

}
