/*
 * Checks ImportService's budget import end to end. Each test builds an .xlsx budget sheet in
 * memory with the Open XML SDK and installs a FakeDatabase whose scalar answers decide which year,
 * budget type and accounts exist. It then runs ImportFile and reads back, with ExcelDataReader,
 * the result workbook the service writes, where the last column holds each row's message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using BudgetModule.BLL.Services.Import;
using BudgetModuleModels.Enums;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ExcelDataReader;
using Program.Tests.Evoflow;
using Xunit;

namespace Program.Tests.BudgetModule
{
    /// <summary>
    /// Every test installs the shared FakeDatabase, and belonging to FakeDatabase.Collection stops
    /// xUnit from running these tests in parallel with the others in that collection.
    /// </summary>
    [Collection(FakeDatabase.Collection)]
    public class BudgetImportTests
    {
        /// <summary>
        /// A budget import sheet as the template lays it out: year and budget type on row 14
        /// (columns 1 and 2), account lines from row 19 with the account name in column 1 and the
        /// amounts July..June in columns 2..13.
        /// </summary>
        private static MemoryStream BudgetSheet(string year, string budgetType, params string[] accounts)
        {
            // Nineteen leading rows make the account lines start at index 19. Only the first row
            // has text and each of the others has one empty cell; index 14 is then replaced by the
            // general information row.
            var rows = new List<string[]>();
            for (var i = 0; i < 19; i++)
                rows.Add(new[] { i == 0 ? "Budget import" : "" });
            rows[14] = new[] { "General", year, budgetType };
            foreach (var account in accounts)
                rows.Add(new[] { "L", account }.Concat(Enumerable.Range(1, 12).Select(m => (m * 100).ToString())).ToArray());

            var stream = new MemoryStream();
            using (var document = SpreadsheetDocument.Create(stream, SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new Workbook();
                var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                var sheetData = new SheetData();
                uint rowIndex = 1;
                foreach (var values in rows)
                {
                    var row = new Row { RowIndex = rowIndex };
                    for (var c = 0; c < values.Length; c++)
                        row.Append(new Cell
                        {
                            CellReference = (char)('A' + c) + rowIndex.ToString(),
                            DataType = CellValues.InlineString,
                            InlineString = new InlineString(new Text(values[c]))
                        });
                    sheetData.Append(row);
                    rowIndex++;
                }
                worksheetPart.Worksheet = new Worksheet(sheetData);
                workbookPart.Workbook.AppendChild(new Sheets(new Sheet { Id = workbookPart.GetIdOfPart(worksheetPart), SheetId = 1, Name = "Budget" }));
                workbookPart.Workbook.Save();
            }
            // The package is written into the stream when the document is disposed, so the
            // position is rewound afterwards so that ImportFile reads from the start.
            stream.Position = 0;
            return stream;
        }

        private static FakeDatabase Municipality()
        {
            var fake = FakeDatabase.Install();
            // Only 2024/2025, Original and ACC-1 are known, with ids 7, 1 and 10. Any other value
            // gets -1, which the tests expect to be reported as not found, and a query matching
            // none of the three fragments gets null.
            fake.Scalars = (query, values) =>
                query.Contains("FROM _etblPeriodYear") ? ((string)values["@year"] == "2024/2025" ? 7L : -1L)
                : query.Contains("WHERE name = @budgetType") ? ((string)values["@budgetType"] == "Original" ? 1L : -1L)
                : query.Contains("WHERE NAME = @name") ? ((string)values["@name"] == "ACC-1" ? 10L : -1L)
                : null;
            return fake;
        }

        [Fact]
        public void UnknownAccountsFailTheUploadAndAreMarkedInTheResultFile()
        {
            var fake = Municipality();

            var result = new ImportService().ImportFile(BudgetSheet("2024/2025", "Original", "ACC-1", "ACC-9"), "budget.xlsx", ImportType.Budget);

            Assert.False(result.Success);
            Assert.True(result.HasFile);
            // nothing was staged for an upload that failed validation
            Assert.DoesNotContain(fake.Executed, e => e.Key.Contains("_as_DORDERA_BudgetImport"));

            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Upload", "GeneratedFiles", result.FileName);
            DataTable sheet;
            using (var stream = File.OpenRead(file))
            using (var reader = ExcelReaderFactory.CreateOpenXmlReader(stream))
                sheet = reader.AsDataSet().Tables[0];
            // AsDataSet keeps the first sheet row as data, so table row indexes equal sheet row
            // indexes: the Error heading is on 17, ACC-1 on 19 and ACC-9 on 20.
            var errorColumn = sheet.Columns.Count - 1;
            Assert.Equal("Error", sheet.Rows[17][errorColumn]);
            Assert.Equal("", sheet.Rows[19][errorColumn]?.ToString());        // ACC-1 exists
            Assert.Equal("Account could not be found", sheet.Rows[20][errorColumn]);
            Assert.Equal("ACC-9", sheet.Rows[20][1]);
        }

        [Theory]
        [InlineData("", "Original", "Year missing|Year could not be found")]
        [InlineData("1999", "Original", "Year could not be found")]
        [InlineData("2024/2025", "Revised", "Budget type could not be found")]
        public void GeneralInformationRowIsChecked(string year, string budgetType, string expected)
        {
            // The returned fake isn't needed; installing it is what sets the scalar answers.
            Municipality();

            var result = new ImportService().ImportFile(BudgetSheet(year, budgetType, "ACC-1"), "budget.xlsx", ImportType.Budget);

            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Upload", "GeneratedFiles", result.FileName);
            DataTable sheet;
            using (var stream = File.OpenRead(file))
            using (var reader = ExcelReaderFactory.CreateOpenXmlReader(stream))
                sheet = reader.AsDataSet().Tables[0];
            Assert.False(result.Success);
            // several messages for one row: the last one written stands in the cell
            Assert.Equal(expected.Split('|').Last(), sheet.Rows[14][sheet.Columns.Count - 1]);
        }
    }
}
