using System;
using System.Collections.Generic;
using System.Data;

namespace Lordenix.Helpers.Extentions
{
    public static class DataTableExtensions
    {
        /// <summary>
        /// One T per row, each created with the core and filled through LoadFromDataRow; without a
        /// core the one of ModelCoreProviderHelper.CoreFetcher is used.
        /// </summary>
        public static IEnumerable<T> ToEnumerable<T>(this DataTable table, LordenixCore core = null) where T : DataAwareObject.DataAwareObject
        {
            var result = new List<T>();
            if (table == null)
            {
                return result;
            }

            core = core ?? ModelCoreProviderHelper.CoreFetcher();

            foreach (DataRow row in table.Rows)
            {
                var item = (T)Activator.CreateInstance(typeof(T), core);
                item.LoadFromDataRow(row, true);
                result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// The column's value of every row as T, converted as by FieldOrDefault.
        /// </summary>
        public static IEnumerable<T> GetEnumerable<T>(this DataTable table, string columnName)
        {
            var result = new List<T>();
            if (table == null)
            {
                return result;
            }

            foreach (DataRow row in table.Rows)
            {
                result.Add(row.FieldOrDefault<T>(columnName));
            }

            return result;
        }
    }
}
