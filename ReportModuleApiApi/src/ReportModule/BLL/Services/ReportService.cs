/*
 * Serves the report module. It checks the reporting categories the user may use, through a
 * permission service composed on first use. It runs datasource queries under datareader logins,
 * turning ##name## placeholders into SQL parameters whose values come from the caller or from the
 * filter defaults. It assembles all queries and relations of a datasource into one DataSet. From
 * that DataSet it renders either a PDF with a DevExpress layout or a copy of an Excel template
 * filled through OpenXML; GenerateReport picks between the two by report type. It also cascades
 * deletes and stores uploaded templates. All record access goes through Core, which is the core
 * given to SetCore or else the application default.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using DevExpress.XtraReports.UI;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ElriDex.UserModule.Services;
using Lordenix;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using Lordenix.Report;
using ReportContracts.Enums;
using ReportContracts.Exceptions;
using ReportContracts.Helpers;
using ReportContracts.Models;
using ReportContracts.Models.Interfaces;
using ReportModule.BLL.Helpers;
using ReportModuleApi.Models;

namespace ReportModule.BLL.Services
{
    /// <summary>
    /// Runs report queries, builds report output and checks the reporting categories the current
    /// user may work with.
    /// </summary>
    [Export(typeof(IReportService))]
    public class ReportService : IReportService
    {
        /// <summary>
        /// Placeholders in query texts look like ##name##; filter field names hold the full token.
        /// </summary>
        private static readonly Regex PlaceholderRegex = new Regex("##\\w*##");

        /// <summary>
        /// Public so MEF can fill it; it stays null until PermissionService runs composition.
        /// </summary>
        [Import(typeof(IPermissionService))]
        public IPermissionService permissionService;

        private LordenixCore core;

        /// <summary>
        /// Without SetCore, the default core is fetched on every access rather than stored.
        /// </summary>
        private LordenixCore Core
        {
            get { return core ?? ModelCoreProviderHelper.CoreFetcher(); }
        }

        /// <summary>
        /// Works against the given core instead of the application's default core.
        /// </summary>
        public ReportService SetCore(LordenixCore core)
        {
            // Returns this for chaining. It must be called before the first permission check,
            // because the permission service is bound to the core only once, when it is composed.
            this.core = core;
            return this;
        }

        #region Category permissions

        private IPermissionService PermissionService
        {
            get
            {
                // Composed on first use, so actions that check no category do not need the export.
                if (permissionService == null)
                {
                    // Composition fills permissionService, and the next line binds it to the
                    // current core; later SetCore calls do not rebind it.
                    CompositionHelper.MefCompose(this);
                    permissionService.SetCore(Core);
                }
                return permissionService;
            }
        }

        /// <summary>
        /// Throws when the category exists and the current user has no object permission on it.
        /// Category 0 (no category) and unknown categories have nothing to check.
        /// </summary>
        public void CheckCategoryPermitted(long categoryId)
        {
            CheckCategoryPermitted(categoryId, Core);
        }

        private void CheckCategoryPermitted(long categoryId, LordenixCore core)
        {
            if (!IsCategoryPermitted(categoryId, core))
            {
                throw new InvalidOperationException(string.Format("No permission for reporting category ({0}).", categoryId));
            }
        }

        private bool IsCategoryPermitted(long categoryId, LordenixCore core)
        {
            // Zero means no category, and negative IDs are treated the same way: they are always
            // permitted.
            if (categoryId <= 0)
            {
                return true;
            }

            var category = new ReportingCategory(core).LoadById(categoryId);
            // A category ID whose record no longer exists is permitted, since there is nothing to
            // check against.
            return category == null || PermissionService.HasObjectPermission(category);
        }

        /// <summary>
        /// Checks the category of a report, datasource or dashboard; a missing record has none.
        /// </summary>
        public void CheckHasPermittedCategory(ICategorizable categorizable)
        {
            CheckHasPermittedCategory(categorizable, Core);
        }

        public void CheckHasPermittedCategory(ICategorizable categorizable, LordenixCore core)
        {
            // A null argument, typically a LoadById that found nothing, passes without a check.
            if (categorizable == null)
            {
                return;
            }

            CheckCategoryPermitted(categorizable.ReportingCategory, core);
        }

        /// <summary>
        /// Checks the categories of the report and of the datasource named in the parameters.
        /// </summary>
        public void CheckPermittedCategories(ReportParameterModel parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            // IDs of zero or below skip that check, so a request naming only a datasource checks
            // only the datasource.
            if (parameters.ReportId > 0)
            {
                CheckHasPermittedCategory(new ReportModel(Core).LoadById(parameters.ReportId));
            }

            if (parameters.DatasourceId > 0)
            {
                CheckHasPermittedCategory(new Datasource(Core).LoadById(parameters.DatasourceId));
            }
        }

        /// <summary>
        /// Keeps the items whose category the current user may see; each category is checked once.
        /// </summary>
        public IEnumerable<T> FilterByPermittedCategories<T>(IEnumerable<T> items) where T : ICategorizable
        {
            // Caches the answer per category ID. Ten items spread over categories 3, 3 and 5 cost
            // two lookups. The result is a filled list, so the checks run now rather than when the
            // caller enumerates it.
            var permitted = new Dictionary<long, bool>();
            var result = new List<T>();

            foreach (var item in items)
            {
                bool isPermitted;
                if (!permitted.TryGetValue(item.ReportingCategory, out isPermitted))
                {
                    isPermitted = IsCategoryPermitted(item.ReportingCategory, Core);
                    permitted.Add(item.ReportingCategory, isPermitted);
                }

                if (isPermitted)
                {
                    result.Add(item);
                }
            }

            return result;
        }

        #endregion

        #region Delete

        /// <summary>
        /// Deletes the report with its tasks (and their addresses) and layouts.
        /// </summary>
        public void DeleteReport(ReportModel report)
        {
            // Children go first: addresses before their task, and tasks and layouts before the
            // report, so no row is left pointing at a deleted parent.
            foreach (var task in new ReportTask(Core).GetList<ReportTask>(new Dictionary<string, object> { { "Report", report.ID } }))
            {
                foreach (var address in new TaskAddress(Core).GetList<TaskAddress>(new Dictionary<string, object> { { "ReportTask", task.ID } }))
                {
                    address.Delete();
                }
                task.Delete();
            }

            foreach (var layout in new ReportLayout(Core).GetList<ReportLayout>(new Dictionary<string, object> { { "Report", report.ID } }))
            {
                layout.Delete();
            }

            report.Delete();
        }

        /// <summary>
        /// Deletes the datasource with its filters (and their lookups), queries and relations.
        /// </summary>
        public void DeleteDatasource(Datasource datasource)
        {
            // One condition dictionary serves the filter, query and relation lists.
            var condition = new Dictionary<string, object> { { "Datasource", datasource.ID } };

            foreach (var filter in new ReportFilter(Core).GetList<ReportFilter>(condition))
            {
                // A Lookup of 0 means the filter has none; a lookup record that no longer exists
                // is skipped by the null-conditional.
                if (filter.Lookup > 0)
                {
                    new ReportLookup(Core).LoadById(filter.Lookup)?.Delete();
                }
                filter.Delete();
            }

            foreach (var query in new ReportQuery(Core).GetList<ReportQuery>(condition))
            {
                query.Delete();
            }

            foreach (var relation in new ReportRelation(Core).GetList<ReportRelation>(condition))
            {
                relation.Delete();
            }

            datasource.Delete();
        }

        #endregion

        #region Queries

        /// <summary>
        /// Adds the default value of every filter of the datasource that has no value yet.
        /// </summary>
        public void FillInDefaults(long datasourceId, ref Dictionary<string, object> parameters)
        {
            // A null dictionary is replaced, and the caller sees the new one through ref. A
            // non-null one is extended in place, so the caller's own dictionary gains the
            // defaults.
            parameters = parameters ?? new Dictionary<string, object>();

            foreach (var filter in new ReportFilter(Core).GetList<ReportFilter>(new Dictionary<string, object> { { "Datasource", datasourceId } }))
            {
                // Values already present win. With {"##year##": 2020}, the ##year## default is
                // ignored while a ##month## default is added.
                if (!string.IsNullOrEmpty(filter.FieldName) && !parameters.ContainsKey(filter.FieldName))
                {
                    parameters.Add(filter.FieldName, filter.DefaultValueStream);
                }
            }
        }

        public ReportQuery GetMainQueryByDatasourceId(long datasourceId)
        {
            // When several queries are marked as main, the first one in list order is returned.
            return new ReportQuery(Core).GetList<ReportQuery>(new Dictionary<string, object> { { "Datasource", datasourceId }, { "MainQuery", true } }).FirstOrDefault();
        }

        /// <summary>
        /// Runs the query under the datareader login with the given id.
        /// </summary>
        public QueryResult RunQuery(string query, long dbLoginId, Dictionary<string, object> parameters = null)
        {
            var login = new DatareaderLogins(Core).LoadById(dbLoginId);
            if (login == null)
            {
                throw new RecordNotFoundException(string.Format("Datareader login with ID {0} does not exist.", dbLoginId));
            }

            return GetQueryResult(query, login, parameters);
        }

        /// <summary>
        /// Runs the query on the login's database. Each ##name## placeholder with a value in the
        /// parameters is passed as an SQL parameter; the value "NULL" (or null) is a database null.
        /// </summary>
        public QueryResult GetQueryResult(string query, DatareaderLogins datareaderLogin, Dictionary<string, object> parameters)
        {
            var data = new Dictionary<string, object>();
            // Each matched placeholder with a value becomes a new parameter, numbered in match
            // order. "y = ##year## AND m = ##month##" becomes "y = @p0 AND m = @p1", and a token
            // used twice gets two parameters with the same value. Tokens without a value stay in
            // the SQL text verbatim. The dictionary keys must include the ## delimiters.
            var sql = PlaceholderRegex.Replace(query, match =>
            {
                object value;
                if (parameters == null || !parameters.TryGetValue(match.Value, out value))
                {
                    return match.Value;
                }

                var name = "@p" + data.Count;
                // The text comparison is exact and case-sensitive, so "null" stays a string value.
                data.Add(name, value == null || "NULL".Equals(value) ? DBNull.Value : value);
                return name;
            });

            // Executes on the database object of the datareader login, with the collected
            // parameters.
            var table = datareaderLogin.Database.FillTable(sql, data);
            return new QueryResult(string.Format("{0} rows returned.", table.Rows.Count), table);
        }

        /// <summary>
        /// Runs a stored query with the default values of its datasource's filters.
        /// </summary>
        public QueryResult RunReportQuery(ReportQuery reportQuery)
        {
            // Passing null lets FillInDefaults create a dictionary holding only the filter
            // defaults.
            Dictionary<string, object> parameters = null;
            FillInDefaults(reportQuery.Datasource, ref parameters);

            var result = RunQuery(reportQuery.Query, reportQuery.DbLogin, parameters);
            result.Data.TableName = reportQuery.QueryTableName ?? string.Empty;
            return result;
        }

        /// <summary>
        /// Runs the main query of the datasource with the given values, defaults filling the rest.
        /// </summary>
        public QueryResult GetRootTableFromRunningMainQuery(long datasourceId, Dictionary<string, object> parameters)
        {
            var mainQuery = GetMainQueryByDatasourceId(datasourceId);
            if (mainQuery == null)
            {
                throw new InvalidOperationException("Main query does not exist.");
            }

            // Runs after the main query is found, so a datasource without a main query throws
            // before any defaults are loaded.
            FillInDefaults(datasourceId, ref parameters);

            var result = RunQuery(mainQuery.Query, mainQuery.DbLogin, parameters);
            result.Data.TableName = mainQuery.QueryTableName ?? string.Empty;
            return result;
        }

        /// <summary>
        /// Runs every query of the datasource into a table named after its QueryTableName, and adds
        /// the datasource's relations between those tables.
        /// </summary>
        public DataSet GetDataSetForDataSource(long datasourceId, Dictionary<string, object> parameters)
        {
            FillInDefaults(datasourceId, ref parameters);

            var dataSet = new DataSet();
            var condition = new Dictionary<string, object> { { "Datasource", datasourceId } };

            // Sorting by MainQuery in descending order adds the main query's table first. Every
            // query receives the same parameter dictionary.
            foreach (var query in new ReportQuery(Core).GetList<ReportQuery>(condition).OrderByDescending(q => q.MainQuery))
            {
                var table = RunQuery(query.Query, query.DbLogin, parameters).Data;
                // A query without a table name gets "Query" plus its ID, such as "Query12". A
                // duplicate name makes Tables.Add throw a DuplicateNameException.
                table.TableName = string.IsNullOrEmpty(query.QueryTableName) ? "Query" + query.ID : query.QueryTableName;
                dataSet.Tables.Add(table);
            }

            foreach (var relation in new ReportRelation(Core).GetList<ReportRelation>(condition))
            {
                // The table and column indexers return null for unknown names, so a relation
                // naming a missing table or column is skipped.
                var parent = dataSet.Tables[relation.ParentTableName]?.Columns[relation.ParentColumnName];
                var child = dataSet.Tables[relation.ChildTableName]?.Columns[relation.ChildColumnName];
                if (parent != null && child != null)
                {
                    // Passing false creates no constraints, so duplicate parent keys or orphan
                    // child rows do not throw.
                    dataSet.Relations.Add(relation.RelationName, parent, child, false);
                }
            }

            return dataSet;
        }

        private static bool HasRows(DataSet dataSet)
        {
            // True when any table has a row, not only the main query's table.
            return dataSet.Tables.Cast<DataTable>().Any(t => t.Rows.Count > 0);
        }

        #endregion

        #region Report output

        /// <summary>
        /// Renders the PDF layout with the data of the report's datasource.
        /// </summary>
        public FileStreamInfo GetPDFReportStreamInfo(long reportId, long layoutId, Dictionary<string, object> parameters)
        {
            var report = new ReportModel(Core).LoadById(reportId);
            if (report == null)
            {
                throw new RecordNotFoundException("Report not found.");
            }

            var layout = new ReportLayout(Core).LoadById(layoutId);
            if (layout == null)
            {
                throw new RecordNotFoundException("Layout not found.");
            }

            var dataSet = GetDataSetForDataSource(report.Datasource, parameters);
            // Without rows, the info is returned with no FileStream and nothing is rendered.
            var info = new FileStreamInfo { Extension = "pdf", HasData = HasRows(dataSet) };
            if (!info.HasData)
            {
                return info;
            }

            using (var xtraReport = new XtraReport())
            {
                // An empty LayoutData renders a blank report bound to the data.
                if (!string.IsNullOrEmpty(layout.LayoutData))
                {
                    using (var layoutStream = ReportHelper.Instance.GenerateStreamFromString(layout.LayoutData))
                    {
                        xtraReport.LoadLayoutFromXml(layoutStream);
                    }
                }
                xtraReport.DataSource = dataSet;

                // The stream is not disposed here; the info owns it. Its position is reset so
                // readers start at the first byte.
                var pdf = new MemoryStream();
                xtraReport.ExportToPdf(pdf);
                pdf.Position = 0;
                info.FileStream = pdf;
            }

            return info;
        }

        /// <summary>
        /// Builds the file the report designer opens: the example data and the layout in one XML.
        /// Without a layout a new empty one with the given name is used.
        /// </summary>
        public string GeneratePDFReportXML(DataSet dataSet, string layoutData, string layoutName)
        {
            // A new layout is saved with the dataset as its data source, so the designer opens
            // with the data fields available.
            if (string.IsNullOrEmpty(layoutData))
            {
                using (var xtraReport = new XtraReport { Name = layoutName, DataSource = dataSet })
                using (var layoutStream = new MemoryStream())
                {
                    xtraReport.SaveLayoutToXml(layoutStream);
                    layoutData = Encoding.UTF8.GetString(layoutStream.ToArray());
                }
            }

            var dataWriter = new StringWriter();
            // WriteSchema carries column types and relations along with the rows.
            dataSet.WriteXml(dataWriter, XmlWriteMode.WriteSchema);

            var pdfReportXml = new PDFReportXML { DataTable = dataWriter.ToString(), XtraReport = layoutData };
            var writer = new EncodingStringWriter(Encoding.UTF8);
            new XmlSerializer(typeof(PDFReportXML)).Serialize(writer, pdfReportXml);
            return writer.ToString();
        }

        /// <summary>
        /// Fills a copy of the layout's Excel template: each table of the datasource goes to the
        /// sheet of the same name (added when the template has none), replacing its cells.
        /// </summary>
        public FileStreamInfo GetExcelStream(long datasourceId, long layoutId, Dictionary<string, object> parameters)
        {
            var layout = new ReportLayout(Core).LoadById(layoutId);
            if (layout == null)
            {
                throw new RecordNotFoundException("Layout not found.");
            }

            // LayoutData holds the template file name that SaveTemplate returned. It is checked
            // against the template folder before any query runs.
            var templatePath = GetExcelTemplatePath(layout.LayoutData);
            var dataSet = GetDataSetForDataSource(datasourceId, parameters);
            var info = new FileStreamInfo
            {
                Extension = Path.GetExtension(templatePath).TrimStart('.').ToLower(),
                HasData = HasRows(dataSet)
            };

            // The template is copied into an expandable memory stream, so the editable open
            // changes only the copy and the file stays untouched.
            var workbookStream = new MemoryStream();
            var template = File.ReadAllBytes(templatePath);
            workbookStream.Write(template, 0, template.Length);

            // Disposing the document writes its changes into the stream, which is why the position
            // is reset after the using block.
            using (var document = SpreadsheetDocument.Open(workbookStream, true))
            {
                foreach (DataTable table in dataSet.Tables)
                {
                    WriteTable(document.WorkbookPart, table);
                }
            }

            workbookStream.Position = 0;
            info.FileStream = workbookStream;
            return info;
        }

        private static void WriteTable(WorkbookPart workbookPart, DataTable table)
        {
            var sheets = workbookPart.Workbook.Sheets ?? workbookPart.Workbook.AppendChild(new Sheets());
            // The name comparison is exact and case-sensitive.
            var sheet = sheets.Elements<Sheet>().FirstOrDefault(s => s.Name.Value == table.TableName);
            WorksheetPart worksheetPart;

            if (sheet == null)
            {
                worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                worksheetPart.Worksheet = new Worksheet(new SheetData());
                // The new SheetId is one above the highest in use: IDs 1, 2 and 5 give 6, and no
                // sheets give 1.
                var sheetId = sheets.Elements<Sheet>().Select(s => s.SheetId.Value).DefaultIfEmpty(0u).Max() + 1;
                sheets.Append(new Sheet { Id = workbookPart.GetIdOfPart(worksheetPart), SheetId = sheetId, Name = table.TableName });
            }
            else
            {
                worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id);
            }

            var sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();
            // Clears every row the template had in this sheet. The sheet is expected to already
            // contain a SheetData element.
            sheetData.RemoveAllChildren();

            // One header row of column names, then one row per data row. The cells carry no
            // references, so their order alone sets their columns.
            sheetData.Append(new Row(table.Columns.Cast<DataColumn>().Select(c => TextCell(c.ColumnName))));
            foreach (DataRow dataRow in table.Rows)
            {
                sheetData.Append(new Row(dataRow.ItemArray.Select(ValueCell)));
            }

            worksheetPart.Worksheet.Save();
        }

        private static Cell TextCell(string text)
        {
            // Inline strings keep the text in the cell itself, so the shared string table is never
            // touched.
            return new Cell { DataType = CellValues.InlineString, InlineString = new InlineString(new Text(text ?? string.Empty)) };
        }

        private static Cell ValueCell(object value)
        {
            // An empty cell keeps the later values under their own headers.
            if (value == null || value == DBNull.Value)
            {
                return new Cell();
            }

            if (value is DateTime)
            {
                // Dates become OLE Automation serials; 2000-01-01 00:00 is 36526. With no style
                // index, Excel shows the plain number.
                return new Cell { CellValue = new CellValue(((DateTime)value).ToOADate().ToString(System.Globalization.CultureInfo.InvariantCulture)) };
            }

            if (value is bool)
            {
                return new Cell { DataType = CellValues.Boolean, CellValue = new CellValue((bool)value ? "1" : "0") };
            }

            if (value is byte || value is short || value is int || value is long || value is float || value is double || value is decimal)
            {
                // The invariant culture writes "1234.5" whatever the server culture is. Other
                // types, such as Guid or uint, fall through to text.
                return new Cell { CellValue = new CellValue(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)) };
            }

            return TextCell(Convert.ToString(value));
        }

        private static string ExcelTemplateFolder
        {
            // Path.GetFullPath normalizes the folder, which ends with a separator, so the prefix
            // test below matches the whole folder.
            get { return Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "Upload\\ExcelTemplates\\"); }
        }

        private static string GetExcelTemplatePath(string fileName)
        {
            // A rooted name replaces the folder in Path.Combine, and "..\\web.config" resolves
            // outside it; the prefix test rejects both. A null name makes Path.Combine throw.
            string fullPath = Path.GetFullPath(Path.Combine(ExcelTemplateFolder, fileName));

            if (!fullPath.StartsWith(ExcelTemplateFolder, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("Invalid template name.");
            }

            return fullPath;
        }

        /// <summary>
        /// Stores an uploaded Excel template under a new name and returns that name, which layouts
        /// keep as their LayoutData.
        /// </summary>
        public string SaveTemplate(Stream stream, string extension)
        {
            Directory.CreateDirectory(ExcelTemplateFolder);

            // A new GUID name cannot clash with earlier uploads; CreateNew would throw if the file
            // existed.
            var fileName = Guid.NewGuid() + "." + extension;
            using (var file = new FileStream(GetExcelTemplatePath(fileName), FileMode.CreateNew, FileAccess.Write))
            {
                stream.CopyTo(file);
            }

            return fileName;
        }

        /// <summary>
        /// Answers with the stream as a file download under the given name.
        /// </summary>
        public HttpResponseMessage CreateDownloadHttpResponse(Stream stream, string fileName, string mediaType = "application/octet-stream")
        {
            // The response content takes the stream and disposes it together with the response.
            var response = new HttpResponseMessage(HttpStatusCode.OK) { Content = new StreamContent(stream) };
            response.Content.Headers.ContentType = new MediaTypeHeaderValue(mediaType);
            response.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment") { FileName = fileName };
            return response;
        }

        #endregion

        #region IReportService

        [Obsolete("The reportId was not needed because the reportmodel is linked to the reportlayout, use the GenerateReport method without the reportId parameter instead.")]
        public ReportGenerationResult GenerateReport(long reportId, long reportLayoutId, Dictionary<string, object> parameters)
        {
            // The reportId is ignored; the report is found through the layout.
            return GenerateReport(reportLayoutId, parameters);
        }

        /// <summary>
        /// Produces the layout's report: an Excel workbook for BI reports, a PDF otherwise. Without
        /// data the result has no stream.
        /// </summary>
        public ReportGenerationResult GenerateReport(long reportLayoutId, Dictionary<string, object> parameters)
        {
            var layout = new ReportLayout(Core).LoadById(reportLayoutId);
            if (layout == null)
            {
                throw new RecordNotFoundException("Layout not found.");
            }

            var report = new ReportModel(Core).LoadById(layout.Report);
            if (report == null)
            {
                throw new RecordNotFoundException("Report not found.");
            }

            // BIC reports take the Excel path with the report's datasource; every other type is
            // rendered as a PDF. Both paths load the layout again by its ID.
            var info = report.ReportType == ReportType.BIC
                ? GetExcelStream(report.Datasource, reportLayoutId, parameters)
                : GetPDFReportStreamInfo(report.ID, reportLayoutId, parameters);

            // Without data, the stream is left out even though the Excel path built one. The name
            // joins report name and extension, such as "Sales.xlsx".
            return new ReportGenerationResult
            {
                DataStream = info.HasData ? info.FileStream : null,
                FileName = report.Name + "." + info.Extension
            };
        }

        #endregion
    }
}
