/*
 * Carries a form's id together with the table name and column names it uses. The constructor
 * stores the values as given, without checks.
 */
using System.Collections.Generic;
using System.Web;

namespace TorviVan.Structs
{
    public struct UdfFormModel
    {
        public long Id { get; set; }
        public string TableName { get; set; }
        public IEnumerable<string> ColumnNames { get; set; }

        public UdfFormModel(long id, string tableName, IEnumerable<string> columnNames)
        {
            this.Id = id;
            this.TableName = tableName;
            this.ColumnNames = columnNames;
        }
    }
}
