/*
 * Describes one user-defined field and turns its raw column value into a typed .NET value.
 * GetValue reads the field's column from a DataRow and passes it to ParseValue; a missing column
 * or a database null goes to GetDefaultValue instead. GetDefaultValue parses CDefaultValue when
 * BForceValue is set, and otherwise returns the zero value of the field's type. Both paths rely on
 * GetDotNetType to pick the target type from IFieldType.
 */
using System;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using Lordenix.Helpers.Extentions;
using EvolutionLibrary.Contracts.Enums.Udf;
using EvolutionLibrary.Contracts.Models.StockItem;

namespace EvolutionLibrary.Contracts.Models.UserDefinedField
{
    [Serializable()]
    public class EvolutionUserDefinedField
    {
        public string CFieldName { get; set; }
        public string CFieldDescription { get; set; }
        public UdfValueType IFieldType { get; set; }
        public int IFieldSize { get; set; }
        public int IFieldIndex { get; set; }
        public string CTableName { get; set; }
        public string CLookupOptions { get; set; }
        public bool BForceValue { get; set; }
        public object CDefaultValue { get; set; }
        public int IPageIndex { get; set; }
        public string CPageName { get; set; }
        public int IFieldDecimals { get; set; }

        public static Type GetDotNetType(UdfValueType fieldType)
        {
            switch (fieldType)
            {
                case UdfValueType.Integer: return typeof(int);
                case UdfValueType.Decimals: return typeof(decimal);
                case UdfValueType.Date: return typeof(DateTime);
                case UdfValueType.Boolean: return typeof(bool);
                case UdfValueType.String:
                case UdfValueType.Lookup: return typeof(string);
            }

            // Any type not listed above, including a number outside the enum, is treated as
            // string.
            return typeof(string);
        }

        public object GetValue(DataRow row)
        {
            // The column is checked first because the DataRow indexer throws for a column the
            // table does not have.
            if (row.Table.Columns.Contains(CFieldName))
            {
                if (row[CFieldName] != DBNull.Value)
                {
                    return ParseValue(row.FieldOrDefault<object>(CFieldName));
                }
                else
                {
                    return GetDefaultValue();
                }
            }
            else
            {
                return GetDefaultValue();
            }
        }

        private object GetDefaultValue()
        {
            // With BForceValue set, the stored default is parsed to the field type: for example,
            // an Integer field with CDefaultValue "5" gives 5, and a null default gives null.
            if (BForceValue)
            {
                return ParseValue(CDefaultValue);
            }
            else
            {
                switch (IFieldType)
                {
                    case UdfValueType.Integer: return 0;
                    case UdfValueType.Decimals: return 0.0m;
                    case UdfValueType.Date: return default(DateTime);
                    case UdfValueType.Boolean: return false;
                    case UdfValueType.String:
                    case UdfValueType.Lookup: return null;
                }
            }

            return null;
        }

        private object ParseValue(object value)
        {
            if (value == null) return null;

            switch (IFieldType)
            {
                // Booleans are true only when the value's text is exactly "1", so "True" and "0"
                // both give false.
                case UdfValueType.Boolean: return value.ToString() == "1";
            }
            // Convert.ChangeType throws when a value cannot convert; for example, "abc" for an
            // Integer field raises a FormatException.
            return Convert.ChangeType(value, GetDotNetType(IFieldType));
        }
    }
}
