/*
 * Writes each table of a DataSet to its own worksheet of a new .xlsx file, built with the Open XML
 * SDK, and returns the file's name. The file gets a random GUID name in Upload/GeneratedFiles
 * below the application base folder. GenerateExcelFile builds the workbook, the sheet list and the
 * column widths. CreateRow turns each header or data row into cells: common numeric types become
 * number cells and everything else becomes inline text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using BudgetModule.BLL.Structs.Excel;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace BudgetModule.BLL.Helpers.Import
{
    /// <summary>
    /// Writes a data set to an Excel workbook in the generated files folder, one worksheet per
    /// table, so an import result can be downloaded again.
    /// </summary>
    public class ExcelFileHelper
    {
        /// <summary>
        /// Returns the name of the new file in Upload/GeneratedFiles. The column widths are given
        /// left to right; columns beyond the list keep the default width. With writeColumnNames
        /// the column names form the first row, else only the rows are written.
        /// </summary>
        public string GenerateExcelFile(DataSet data, IEnumerable<ColumnConfig> columns, bool writeColumnNames)
        {
            var directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Upload", "GeneratedFiles");
            // CreateDirectory does nothing when the folder already exists, so the first call
            // creates it and later calls reuse it.
            Directory.CreateDirectory(directory);
            // A new GUID per call keeps two exports from writing over the same file.
            var fileName = Guid.NewGuid() + ".xlsx";

            using (var document = SpreadsheetDocument.Create(Path.Combine(directory, fileName), SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new Workbook();
                var sheets = workbookPart.Workbook.AppendChild(new Sheets());

                // Sheet ids start at 1 and rise by one per table, so the third table gets id 3
                // and, if it has no TableName, the name Sheet3.
                uint sheetId = 1;
                foreach (DataTable table in data.Tables)
                {
                    var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                    var sheetData = new SheetData();
                    var worksheet = new Worksheet();

                    // Every sheet gets the same widths, and a null column list leaves default
                    // widths everywhere.
                    var widths = columns?.ToList() ?? new List<ColumnConfig>();
                    if (widths.Any())
                    {
                        var cols = new Columns();
                        for (var i = 0; i < widths.Count; i++)
                        {
                            // Min and Max are both the 1-based column index, so the width at list
                            // position 0 applies to column A only.
                            cols.Append(new Column { Min = (uint)(i + 1), Max = (uint)(i + 1), Width = widths[i].Width, CustomWidth = true });
                        }
                        worksheet.Append(cols);
                    }
                    // SpreadsheetML requires the Columns element to come before SheetData, which
                    // is why the widths are appended first.
                    worksheet.Append(sheetData);
                    worksheetPart.Worksheet = worksheet;

                    if (writeColumnNames)
                    {
                        sheetData.Append(CreateRow(table.Columns.Cast<DataColumn>().Select(c => (object)c.ColumnName)));
                    }
                    foreach (DataRow row in table.Rows)
                    {
                        sheetData.Append(CreateRow(row.ItemArray));
                    }

                    // The relationship id from GetIdOfPart ties this sheet entry to the worksheet
                    // part added above.
                    sheets.Append(new Sheet
                    {
                        Id = workbookPart.GetIdOfPart(worksheetPart),
                        SheetId = sheetId,
                        Name = string.IsNullOrEmpty(table.TableName) ? "Sheet" + sheetId : table.TableName
                    });
                    sheetId++;
                }

                // This saves the workbook XML into its part, and disposing the document at the end
                // of the using block writes the package to disk.
                workbookPart.Workbook.Save();
            }

            return fileName;
        }

        private static Row CreateRow(IEnumerable<object> values)
        {
            var row = new Row();
            foreach (var value in values)
            {
                var cell = new Cell();
                // Only these five types become number cells; short, byte, DateTime, bool and all
                // other types are written as text.
                if (value is double || value is decimal || value is int || value is long || value is float)
                {
                    cell.DataType = CellValues.Number;
                    // The invariant culture keeps a dot as the decimal separator, so 1234.5 is
                    // stored as "1234.5" whatever the server culture is.
                    cell.CellValue = new CellValue(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    cell.DataType = CellValues.InlineString;
                    // Null and DBNull still produce an empty cell, so each value takes exactly one
                    // cell and later columns keep their positions.
                    cell.InlineString = new InlineString(new Text(value == null || value == DBNull.Value ? string.Empty : Convert.ToString(value)));
                }
                row.Append(cell);
            }
            return row;
        }
    }
}
