/*
 * Describes one user-defined field stored as a row of _as_UserDefinedFields and reads its typed
 * value from data. GetValue and GetValueByPrimaryKey both end in ParseValue, which converts raw
 * data to the .NET type that GetDotNetType picks for DataType. They fall back to GetDefaultValue
 * when the column is absent or null. GetValueByPrimaryKey asks UserDefinedFieldService for the
 * table's key column, queries that row and reads the column named by PrefixFieldName.
 */
using System;
using System.Data;
using System.Linq;
using Lordenix.Data.Databases.MSSQL;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using Lordenix.Models;

namespace Lordenix.Udfs
{
    [TableName("_as_UserDefinedFields")]
    public class UserDefinedField : DataAwareObject.DataAwareObject
    {
        public string FieldName { get; set; }
        public string Description { get; set; }
        public string PageName { get; set; }
        public int PageIndex { get; set; }
        public UdfDataType DataType { get; set; }
        public int SortOrder { get; set; }
        public int FieldSize { get; set; }
        public bool ForceValue { get; set; }
        public string DataValues { get; set; }
        public string DefaultValue { get; set; }
        public int DecimalPlaces { get; set; }
        public string DataBaseTableName { get; set; }
        public bool IsVisible { get; set; }
        [IgnoreProperty]
        public string PrefixFieldName { get { return AddPrefix(FieldName); } }
        /// <summary>
        /// Enum.Parse is case-sensitive here, so the text must match a UdfDataType member name
        /// exactly, or the setter throws.
        /// </summary>
        [IgnoreProperty]
        public string StringDataType { get { return DataType.ToString(); } set { DataType = (UdfDataType)Enum.Parse(typeof(UdfDataType), value); } }

        public UserDefinedField() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public UserDefinedField(LordenixCore core) : base(core) { }

        #region Methodes
        /// <summary>
        /// Looks the column up by FieldName without the prefix; a missing column and a DBNull value
        /// both give GetDefaultValue.
        /// </summary>
        public object GetValue(DataRow row)
        {
            if (row.Table.Columns.Contains(this.FieldName))
            {
                if (row[this.FieldName] != DBNull.Value)
                    return this.ParseValue(row.FieldOrDefault<object>(this.FieldName));
                else
                    return this.GetDefaultValue();
            }
            return GetDefaultValue();

        }

        public ActionResult<object> GetValueByPrimaryKey(int primaryKey)
        {
            // A key below 1 returns the parsed DefaultValue as a valid result, whatever ForceValue
            // says; for example, key 0 with Integer and DefaultValue 5 gives 5.
            if (primaryKey < 1)
            {
                return ActionResultHelpers.ReturnValid(ParseValue(DefaultValue));
            }
            UserDefinedFieldService service = new UserDefinedFieldService(this.core);
            ActionResult<string> keyResult = service.GetPrimaryKeyColumn(this.DataBaseTableName);
            if (keyResult.Valid)
            {
                try
                {
                    var dt = this.core.Database.FillTable(String.Format("select * from {0} where {1}={2}", DataBaseTableName, keyResult.Data, primaryKey));
                    // Only exactly one matching row is read; zero or several rows fall through to
                    // the valid default at the end.
                    if (dt.Rows.Count == 1)
                    {
                        if (dt.Columns.Contains(this.PrefixFieldName))
                        {
                            return dt.Rows[0][this.PrefixFieldName] == DBNull.Value ? ActionResultHelpers.ReturnValid(this.GetDefaultValue()) : ActionResultHelpers.ReturnValid(this.ParseValue(dt.Rows[0].FieldOrDefault<object>(this.PrefixFieldName)));
                        }
                        // A missing column gives a failed result that still carries the default
                        // value, so callers get a usable value either way.
                        return ActionResultHelpers.ReturnFailedMessage<object>(this.GetDefaultValue(), "Column " + this.PrefixFieldName + " not found in table " + DataBaseTableName + ". Default value set.");
                    }
                }
                catch (Exception e)
                {
                    // Any failure in the query or in parsing is returned as a failed result
                    // carrying the default value and the exception.
                    return ActionResultHelpers.ReturnFailedMessage<object>(this.GetDefaultValue(), null, e);
                }
            }
            else
            {
                return ActionResultHelpers.ReturnValid(this.GetDefaultValue());
            }
            return ActionResultHelpers.ReturnValid(this.GetDefaultValue());
        }
        #endregion
        #region Helper Methodes

        /// <summary>
        /// With ForceValue set, the parsed DefaultValue is used; otherwise each type gets its zero
        /// value, matching GetDotNetType. Double gives a decimal, and PureDate gives
        /// DateTime.MinValue, the date part of an empty DateTimeOffset.
        /// </summary>
        private object GetDefaultValue()
        {
            if (ForceValue)
            {
                return ParseValue(DefaultValue);
            }
            switch (DataType)
            {
                case UdfDataType.String:
                    return null;
                case UdfDataType.Integer:
                    return 0;
                case UdfDataType.Double:
                    return decimal.Zero;
                case UdfDataType.Date:
                    return new DateTime();
                case UdfDataType.Boolean:
                    return false;
                case UdfDataType.Lookup:
                    return null;
                case UdfDataType.DateTimeOffset:
                    return new DateTimeOffset();
                case UdfDataType.PureDate:
                    return new DateTimeOffset().Date;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Boolean accepts 1 or true in any case and treats anything else as false, so TRUE gives
        /// true and 0 gives false. Other types go through Convert.ChangeType, so Integer with the
        /// text 42 gives the int 42. PureDate converts to DateTime because GetDotNetType has no
        /// case for it.
        /// </summary>
        private object ParseValue(object value)
        {
            if (value == null)
                return null;
            if (DataType == UdfDataType.Boolean)
                return value.ToString() == "1" || value.ToString().ToLower() == "true";
            return Convert.ChangeType(value, DataType == UdfDataType.PureDate ? typeof(DateTime) : UserDefinedField.GetDotNetType(DataType));
        }

        public static Type GetDotNetType(UdfDataType fieldType)
        {
            switch (fieldType)
            {
                case UdfDataType.String:
                    return typeof(string);
                case UdfDataType.Integer:
                    return typeof(int);
                case UdfDataType.Double:
                    return typeof(decimal);
                case UdfDataType.Date:
                    return typeof(DateTime);
                case UdfDataType.Boolean:
                    return typeof(bool);
                case UdfDataType.Lookup:
                    return typeof(string);
                case UdfDataType.DateTimeOffset:
                    return typeof(DateTimeOffset);
                default:
                    return null;
            }
        }
        #endregion

        /// <summary>
        /// When DataType has no entry in the service's prefix map, v stays null and the
        /// concatenation returns the name unchanged.
        /// </summary>
        private string AddPrefix(string value)
        {
            string v;
            UserDefinedFieldService.typePrefixPairs.TryGetValue(DataType, out v);
            return v + value;
        }
    }
}
