using System.Data;
using System.Web;
using System.Web.UI.WebControls;

namespace Lordenix.Helpers {
    /// <summary>
    /// Different functions related to HTML 
    /// </summary>
    public static class HtmlHelper {
        /// <summary>
        /// Generates an HTML table of a DataTable
        /// </summary>
        /// <param name="dt">DataTable for which an HTML table should be generated</param>
        /// <param name="includeHeaders">When true headers will be added to the table</param>
        /// <returns>HTML table control</returns>
        public static Table DataTableToHTMLTable(DataTable dt, bool includeHeaders) {
            // Rows and columns are walked by index, so the output keeps the DataTable's order; an
            // empty table yields an empty Table control, or one with only the header row.
            var tbl = new Table();
            var rowCount = dt.Rows.Count;
            var colCount = dt.Columns.Count;

            // Create HTML headers
            if (includeHeaders) {
                var header = new TableHeaderRow();
                for (var i = 0; i < colCount; i++) {
                    var cell = new TableHeaderCell {
                        Text = HttpUtility.HtmlEncode(dt.Columns[i].ColumnName)
                    };
                    header.Cells.Add(cell);
                }

                tbl.Rows.Add(header);
            }

            for (var i = 0; i < rowCount; i++) {
                var row = new TableRow();

                for (var j = 0; j < colCount; j++) {
                    var cell = new TableCell();
                    // ToString on a DBNull value gives an empty string, so null cells render as
                    // empty cells.
                    cell.Text = HttpUtility.HtmlEncode(dt.Rows[i][j].ToString());
                    row.Cells.Add(cell);
                }

                tbl.Rows.Add(row);
            }

            return tbl;
        }

        /// <summary>
        /// Builds the markup by string concatenation; column names and cell values are HTML encoded
        /// before they are inserted.
        /// </summary>
        public static string DataTableToHtmlString(DataTable dt, bool includeHeaders) {
            var result = "<table>\r\n\t";

            // Create HTML headers
            if (includeHeaders) {
                result += "<tr>\r\n\t\t";
                for (var i = 0; i < dt.Columns.Count; i++) {
                    result += "<th>" + HttpUtility.HtmlEncode(dt.Columns[i].ColumnName) + "</th>";
                }
                // Each row gets a tab indent and line breaks around its cells, but the cells of
                // one row stay on a single line.
                result += "\r\n\t</tr>";
            }

            // Create HTML rows
            for (var i = 0; i < dt.Rows.Count; i++) {
                result += "<tr>\r\n\t\t";

                for (var j = 0; j < dt.Columns.Count; j++) {
                    result += "<td>" + HttpUtility.HtmlEncode(dt.Rows[i][j].ToString()) + "</td>";
                }

                result += "\r\n\t</tr>";
            }

            result += "\r\n</table>";
            return result;
        }
    }
}
