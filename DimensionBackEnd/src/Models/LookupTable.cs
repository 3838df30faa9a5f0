/*
 * Stores a named SQL query. LoadDatasource runs that query and turns each result row into a
 * dictionary keyed by column name, kept in the non-stored Datasource list.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using System.Collections.Generic;

namespace DimensionBackEnd.Models
{
    [TableName("_as_di_LookupTable")]
    public class LookupTable : DataAwareObject
    {
        public LookupTable() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public LookupTable(Lordenix.LordenixCore lordenixCore) : base(lordenixCore)
        {
        }

        public string Name { get; set; }

        public string Query { get; set; }

        [IgnoreProperty]
        public List<Dictionary<string, object>> Datasource { get; set; }

        public string DisplayValue { get; set; }

        public string SelectedValue { get; set; }

        public void LoadDatasource()
        {
            // With no query, Datasource is not touched and stays null if it was never loaded.
            if (string.IsNullOrEmpty(Query))
            {
                return;
            }

            // The query text runs as is, with no parameters, on the helper's core rather than on
            // any core given to the constructor.
            var datasourceTable =  ModelCoreProviderHelper.CoreFetcher().Database.FillTable(Query);

            // Each call replaces the previous list instead of adding to it.
            Datasource = new List<Dictionary<string, object>>();

            for (var rows = 0; rows < datasourceTable.Rows.Count; rows++)
            {
                var data = new Dictionary<string, object>();

                for (var columns = 0; columns < datasourceTable.Columns.Count; columns++)
                {
                    // Values are stored exactly as the table holds them, so database nulls appear
                    // as DBNull.Value.
                    data.Add(datasourceTable.Columns[columns].ColumnName, datasourceTable.Rows[rows][columns]);
                }

                Datasource.Add(data);
            }
        }
    }
}
