// Stand-in for the package ExcelDataReader.DataSet (not served by the registry): the AsDataSet
// extension over an ExcelDataReader 3 reader. One DataTable per worksheet, named after the sheet;
// every row of the sheet becomes a data row (the first row is not taken as column names), and the
// columns are named Column0, Column1, ... by position.
using System.Data;

namespace ExcelDataReader
{
    public static class ExcelDataReaderExtensions
    {
        public static DataSet AsDataSet(this IExcelDataReader self)
        {
            var dataSet = new DataSet();
            do
            {
                var table = new DataTable(self.Name);
                for (var i = 0; i < self.FieldCount; i++)
                {
                    table.Columns.Add("Column" + i, typeof(object));
                }

                while (self.Read())
                {
                    var row = table.NewRow();
                    for (var i = 0; i < self.FieldCount && i < table.Columns.Count; i++)
                    {
                        row[i] = self.GetValue(i) ?? System.DBNull.Value;
                    }
                    table.Rows.Add(row);
                }

                dataSet.Tables.Add(table);
            }
            while (self.NextResult());

            return dataSet;
        }
    }
}
