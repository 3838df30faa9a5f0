/*
 * Serves the api/report endpoints. They list, read, save and delete report records, stream Excel
 * and PDF output, clean up unfinished reports and datasources, and export or import report
 * definitions. Most endpoints load records with the model's own LoadById or GetList calls and pass
 * them through the ReportService category checks before returning, saving or deleting anything.
 * Write paths check both the stored record and the incoming one. Export builds a ReportExport from
 * a report, its layouts and tasks, and its datasource with queries, relations, filters and
 * lookups. Import checks the whole payload first, then saves datasources before reports, because
 * saving a datasource rewrites the report keys that point to it.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Http;
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Extentions;
using TorviVan.Attributes;
using ReportModule.BLL.Services;
using ReportModuleApi.Models;
using ReportContracts.Exceptions;
using ReportContracts.Enums;
using ReportContracts.Models;
using ReportContracts.Models.Interfaces;
using ReportContracts.Helpers;
using System.Web.Http.Cors;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ReportModuleApi.Api
{
    [RoutePrefix("api/report")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]

    public class ReportController : TorviVan.Controllers.BaseApiController
    {
        /// <summary>
        /// Created once per controller in the constructor. GetExcel and GetPDFReportStream do not
        /// use it for rendering; they build a separate ReportService bound to Core through SetCore.
        /// </summary>
        private readonly ReportService reportService;
        public ReportController()
        {
            this.reportService = new ReportService();
        }      

        /// <summary>
        /// Filters on Unfinished = 0, so only finished reports are listed, and then keeps those
        /// whose categories the service permits.
        /// </summary>
        [Authorization]
        [HttpGet]
        public HttpResponseMessage Get()
        {
            var collection = new ReportModel().GetList<ReportModel>(new Dictionary<string, dynamic> { { "Unfinished", 0 } });
            return JsonResponse(reportService.FilterByPermittedCategories(collection),HttpStatusCode.OK);
        }

        /// <summary>
        /// Same as Get, but with Unfinished = 1, so only reports still marked unfinished are
        /// listed.
        /// </summary>
        [Authorization]
        [HttpGet]
        [Route("GetUnfinished")]
        public HttpResponseMessage GetUnfinished()
        {
            var collection = new ReportModel().GetList<ReportModel>(new Dictionary<string, dynamic> { { "Unfinished", 1 } });
            return JsonResponse(reportService.FilterByPermittedCategories(collection), HttpStatusCode.OK);
        }

        /// <summary>
        /// A missing ID raises RecordNotFoundException before the category check runs, so the check
        /// never receives null here.
        /// </summary>
        [Authorization]
        [HttpGet]
        public HttpResponseMessage Get(long id)
        {
            var record = new ReportModel().LoadById<ReportModel>(id);

            if (record == null)
            {
                throw new RecordNotFoundException("Report not found.");
            }

            this.reportService.CheckHasPermittedCategory(record);

            return JsonResponse(record, HttpStatusCode.OK);
        }
        
        [Authorization]
        [HttpPost]
        public HttpResponseMessage Post(ReportModel report)
        {
            if(report == null)
            {
                throw new ArgumentNullException("report");
            }

            // With a positive ID, the stored copy is checked as well as the payload. Both the
            // current category and the requested category must pass before Save runs.
            if (report.ID > 0)
            {
                var existing = new ReportModel().LoadById<ReportModel>(report.ID);

                if (existing != null)
                {
                    this.reportService.CheckHasPermittedCategory(existing);
                }
            }

            // A payload with ID 0, or an ID that matches no row, is checked only against its own
            // category.
            this.reportService.CheckHasPermittedCategory(report);

            report.Save();
            return JsonResponse(report, HttpStatusCode.OK);
        }

        /// <summary>
        /// The route id argument is not read. The ID inside the body is what the checks look up and
        /// what is saved.
        /// </summary>
        [Authorization]
        [HttpPut]
        public HttpResponseMessage Put(long id, [FromBody] ReportModel report)
        {
            if(report == null)
            {
                throw new ArgumentNullException("report");
            }

            if (report.ID > 0)
            {
                var existing = new ReportModel().LoadById<ReportModel>(report.ID);

                if (existing != null)
                {
                    this.reportService.CheckHasPermittedCategory(existing);
                }
            }

            this.reportService.CheckHasPermittedCategory(report);

            report.Save();
            return JsonResponse(report, HttpStatusCode.OK);
        }

        /// <summary>
        /// Takes the ID from the query string. The record is loaded and its category checked before
        /// the service deletes it.
        /// </summary>
        [Authorization]
        [HttpGet]
        [Route("Delete")]
        public HttpResponseMessage Delete(long id)
        {
            var report = new ReportModel().LoadById<ReportModel>(id);

            if (report == null)
            {
                throw new RecordNotFoundException("Report not found.");
            }

            this.reportService.CheckHasPermittedCategory(report);


            reportService.DeleteReport(report);

            return JsonResponse("Report Deleted", HttpStatusCode.OK);
        }

        /// <summary>
        /// Unlike Post, this rejects an ID that matches a stored report. A positive ID with no
        /// stored row passes through to Save.
        /// </summary>
        [Authorization]
        [HttpPost]
        [Route("Insert")]
        public HttpResponseMessage Insert(ReportModel report)
        {
            if (report == null)
            {
                throw new ArgumentNullException("report");
            }

            if (report.ID > 0 && new ReportModel().LoadById<ReportModel>(report.ID) != null)
            {
                throw new InvalidOperationException("Existing report can not be inserted.");
            }

            this.reportService.CheckHasPermittedCategory(report);

            // New reports get an ExportGuid here if the payload has none. ImportReport uses this
            // GUID to detect reports that are already present.
            if(report.ExportGuid == Guid.Empty)
            {
                report.ExportGuid = Guid.NewGuid();
            }

            report.Save();
            // Returns only the ID as it stands after Save, not the whole record.
            return JsonResponse(report.ID, HttpStatusCode.OK);
        }

        [Authorization]
        [HttpPost]
        [Route("Update")]
        public HttpResponseMessage Update(ReportModel report)
        {
            if (report == null)
            {
                throw new ArgumentNullException("report");
            }
            
            // Update requires the ID to exist. Unlike Post, which accepts unknown IDs, a missing
            // row raises RecordNotFoundException.
            var existingReport = new ReportModel().LoadById<ReportModel>(report.ID);

            if (existingReport == null)
            {
                throw new RecordNotFoundException("Report does not exist.");
            }

            // The stored category is checked first, then the category in the payload, so a report
            // cannot be moved out of, or into, a category that is not permitted.
            this.reportService.CheckHasPermittedCategory(existingReport);
            this.reportService.CheckHasPermittedCategory(report);

            report.Save();
            return JsonResponse(report.ID, HttpStatusCode.OK);
        }

        [Authorization]
        [HttpPost]
        [Route("Upsert")]
        public HttpResponseMessage Upsert(ReportModel report)
        {
            if (report == null)
            {
                throw new ArgumentNullException("report");
            }

            // An ID that matches no stored report is reset to 0, so it falls into the new-record
            // branch below. Example: ID 42 with no row becomes 0 and gets a fresh ExportGuid if it
            // has none. ID 42 with a stored row keeps its ExportGuid as sent, even when that is
            // empty.
            if (report.ID > 0)
            {
                var existing = new ReportModel().LoadById<ReportModel>(report.ID);

                if (existing == null)
                {
                    report.ID = 0;
                }
                else
                {
                    this.reportService.CheckHasPermittedCategory(existing);
                }
            }
            this.reportService.CheckHasPermittedCategory(report);
            if(report.ID <= 0 && report.ExportGuid == Guid.Empty)
            {
                report.ExportGuid = Guid.NewGuid();
            }
            report.Save();
            return JsonResponse(report.ID, HttpStatusCode.OK);
        }

        [Authorization]
        [HasURLToken]
        [HttpGet]
        [Route("GetExcel")]
        public HttpResponseMessage GetExcel(string jwttoken, string parametersJson)
        {
            // The query string carries the report parameters as JSON. The category check runs on
            // them before anything is rendered.
            ReportParameterModel parameters = JsonConvert.DeserializeObject<ReportParameterModel>(parametersJson);

            this.reportService.CheckPermittedCategories(parameters);

            ReportLayout layout = new ReportLayout().LoadById<ReportLayout>(parameters.LayoutId);
            FileStreamInfo fsi = new ReportService().SetCore(Core).GetExcelStream(parameters.DatasourceId, parameters.LayoutId, parameters.GetParameters());
            string responseMediaType;

            // Only the exact lowercase extension "xlsx" gets the plain workbook media type. Any
            // other extension is served as a macro-enabled workbook.
            if (fsi.Extension == "xlsx")
            {
                responseMediaType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
            }
            else
            {
                responseMediaType = "application/vnd.ms-excel.sheet.macroEnabled.12";
            }

            // When the service reports no data, the response is a 400 with a message instead of an
            // empty file. The download name is ReportName plus a dot plus the extension the
            // service returned.
            if (fsi.HasData)
            {
                return reportService.CreateDownloadHttpResponse(fsi.FileStream, parameters.ReportName + "." + fsi.Extension, responseMediaType);
            }
            else
            {
                return JsonResponse("No data found to report on.",HttpStatusCode.BadRequest);
            }
        }

        [Authorization]
        [HttpPost]
        [HasURLToken]
        [Route("UploadBITemplate")]
        public HttpResponseMessage UploadBITemplate(string jwttoken)
        {
            // Reads the multipart upload straight from HttpContext, and only the first file is
            // used.
            var httpRequest = HttpContext.Current.Request;
            var fileCollection = httpRequest.Files;
            if (fileCollection.Count > 0)
            {
                // The extension is the text after the last dot, lowercased. "Sheet.XLSM" gives
                // "xlsm", and a name with no dot gives the whole name lowercased.
                var extension = fileCollection[0].FileName.Split('.').Last().ToLower();
                // Returns whatever identifier SaveTemplate produces for the stored stream.
                string guid = this.reportService.SaveTemplate(fileCollection[0].InputStream, extension);

                return JsonResponse(guid, HttpStatusCode.OK);
            }
            else
            {
                throw new InvalidOperationException("No file found.");
            }
        }
        
        [Authorization]
        [HttpGet]
        [HasURLToken]
        [Route("GetPDFReportStream")]
        public HttpResponseMessage GetPDFReportStream(string jwttoken, string parametersJson)
        {
            var parameters = JsonConvert.DeserializeObject<ReportParameterModel>(parametersJson);

            this.reportService.CheckPermittedCategories(parameters);

            // Renders by ReportId and LayoutId, while the Excel endpoint uses DatasourceId
            // instead.
            FileStreamInfo fsi = new ReportService().SetCore(Core).GetPDFReportStreamInfo(parameters.ReportId, parameters.LayoutId, parameters.GetParameters());
            if (fsi.HasData == false)
            {
                return JsonResponse("No data found to report on.", HttpStatusCode.BadRequest);
            }

            var name = parameters.ReportName;
            // Filter display values are appended in brackets. Example: ReportName "Sales" with
            // filters showing "A" and "B" gives "Sales[A,B].pdf". With no filters the name is
            // "Sales.pdf".
            if(parameters.Filters != null && parameters.Filters.Any())
            {
                name += "[" + string.Join(",", parameters.Filters.Select(f => f.GetDisplayValue())) + "]";
            }

            name += ".pdf";

            return reportService.CreateDownloadHttpResponse(fsi.FileStream, name, "application/octet-stream");
        }

        [Authorization]
        [HttpGet]
        [Route("CleanUpUnfinished")]
        public HttpResponseMessage CleanUpUnfinished()
        {
            // The settings supply the age threshold, in days, that both passes below use.
            var settings = new ReportSettings();
            settings.Load();

            //Report

            var unfinishedReportsQuery = new ReportContracts.Models.ReportModel();

            Dictionary<string, dynamic> unfinishedReportsQueryFilter = new Dictionary<string, dynamic>();

            unfinishedReportsQueryFilter.Add("Unfinished", 1);

            // All unfinished reports are fetched and then aged in memory against the local clock.
            // With DaysToDeleteUnfinishedNumeric = 7, a report created 8 days ago is deleted and
            // one created 6 days ago is kept.
            var unfinishedReportsToDelete = unfinishedReportsQuery.GetList<ReportContracts.Models.ReportModel>(unfinishedReportsQueryFilter).Where(r => (DateTime.Now - r.CreationDate) > TimeSpan.FromDays(settings.DaysToDeleteUnfinishedNumeric));

            foreach (ReportContracts.Models.ReportModel report in unfinishedReportsToDelete)
            {
                reportService.DeleteReport(report);
            }

            //Datasource

            var unfinishedDatasourceQuery = new ReportContracts.Models.Datasource();

            Dictionary<string, dynamic> unfinishedDatasourceQueryFilter = new Dictionary<string, dynamic>();

            unfinishedDatasourceQueryFilter.Add("Unfinished", 1);

            // Uses the same threshold and the same rule for datasources. This runs after the
            // report pass, so reports are gone before their datasources.
            var unfinishedDatasourcesToDelete = unfinishedDatasourceQuery.GetList<ReportContracts.Models.Datasource>(unfinishedDatasourceQueryFilter).Where(r => (DateTime.Now - r.CreationDate) > TimeSpan.FromDays(settings.DaysToDeleteUnfinishedNumeric));

            foreach (ReportContracts.Models.Datasource datasource in unfinishedDatasourcesToDelete)
            {
                reportService.DeleteDatasource(datasource);
            }

            return JsonResponse("Unfinished reports and datasources successfully cleaned up.", HttpStatusCode.OK);
        }

        [Authorization]
        [HttpGet]
        [Route("FinishReport")]
        public HttpResponseMessage FinishReport(long reportId)
        {
            // Both the report and the datasource it references pass the category check before
            // either flag changes.
            ReportModel report = new ReportModel().LoadById<ReportModel>(reportId);

            reportService.CheckHasPermittedCategory(report);

            Datasource datasource = new Datasource().LoadById<Datasource>(report.Datasource);

            reportService.CheckHasPermittedCategory(datasource);


            report.Unfinished = false;
            datasource.Unfinished = false;

            // The report is saved before its datasource, so a failure in the second Save leaves
            // the report finished while the datasource is still unfinished.
            report.Save();

            datasource.Save();

            return JsonResponse("Report and its datasource successfully marked as finished.", HttpStatusCode.OK);
        }

        [Authorization]
        [HttpGet]
        [Route("CleanUpSpecificReport")]
        public HttpResponseMessage CleanUpSpecificReport(long reportId)
        {
            ReportModel report = new ReportModel().LoadById<ReportModel>(reportId);

            reportService.CheckHasPermittedCategory(report);

            Datasource datasource = new Datasource().LoadById<Datasource>(report.Datasource);

            reportService.CheckHasPermittedCategory(datasource);

            // Only records still flagged unfinished are deleted. If the datasource was already
            // finished, for example because another report uses it, it is left in place.
            if (report.Unfinished)
            {
                reportService.DeleteReport(report);
            }

            if (datasource.Unfinished)
            {
                reportService.DeleteDatasource(datasource);
            }

            return JsonResponse("Unfinished report and its datasource successfully cleaned up.", HttpStatusCode.OK);
        }

        [Authorization]
        [HttpPost]
        [Route("ExportReports")]
        public HttpResponseMessage ExportReports(List<long> reportIds)
        {
            ReportExport export = new ReportExport();

            foreach(var reportId in reportIds)
            {
                var exportableReport = this.GetExportableReport(reportId);

                // Reports that share a datasource add it to the export once. The test compares
                // against the ID of each datasource already collected.
                if (!export.DatasourceRecords.Any(d => d.ImportObject.ID == exportableReport.Datasource))
                {
                    var exportableDatasource = this.GetExportableDatasource(exportableReport.Datasource);

                    // A datasource ID with no stored row yields null and is skipped. The report is
                    // still exported with its original datasource key.
                    if(exportableDatasource != null)
                    {
                        export.DatasourceRecords.Add(new ImportRecord<Datasource>(exportableDatasource));
                    }
                }

                var reportRecord = new ImportRecord<ReportModel>(exportableReport);


                // For BIC reports, each layout's template file is embedded as Base64, in layout
                // order.
                if (exportableReport.ReportType == ReportType.BIC)
                {
                    reportRecord.ExcelTemplates = new List<string>();
                    foreach (ReportLayout layout in exportableReport.ReportLayouts)
                    {
                        try
                        {
                            using (FileStream fs = new FileStream(GetExcelTemplatePath(layout.LayoutData), FileMode.Open, FileAccess.ReadWrite))
                            {
                                reportRecord.ExcelTemplates.Add(Convert.ToBase64String(fs.ToByteArray()));
                            }
                        }
                        catch
                        {
                            // When a file cannot be read, or its name is rejected, null is added
                            // in its place. This keeps position i aligned with layout i, which
                            // ImportReport relies on when it writes the files back.
                            reportRecord.ExcelTemplates.Add(null);
                        }
                    }
                }

                export.ReportRecords.Add(reportRecord);

            }

            return JsonResponse(export, HttpStatusCode.OK);
        }

        /// <summary>
        /// Resolves a layout's template file name inside Upload\ExcelTemplates under the
        /// application base directory.
        /// </summary>
        private static string GetExcelTemplatePath(string fileName)
        {
            string baseFolder = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "Upload\\ExcelTemplates\\");
            // GetFullPath collapses ".." segments, and Path.Combine returns an absolute second
            // argument unchanged. The prefix test below then rejects any result outside the
            // folder. For example, "..\\x.xlsx" resolves to the base directory and throws.
            string fullPath = Path.GetFullPath(Path.Combine(baseFolder, fileName));

            if (!fullPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("Invalid template name.");
            }

            return fullPath;
        }

        /// <summary>
        /// Loads a report for export and attaches its child lists, so the serialised export carries
        /// the layouts and tasks with it.
        /// </summary>
        private ReportModel GetExportableReport(long reportId)
        {
            ReportModel report = new ReportModel().LoadById<ReportModel>(reportId);

            this.reportService.CheckHasPermittedCategory(report);

            // Export can write to the database. A report without an ExportGuid gets one and is
            // saved, so later imports can match it.
            if(report.ExportGuid == Guid.Empty)
            {
                report.ExportGuid = Guid.NewGuid();
                report.Save();
            }



            report.ReportLayoutList = new ReportLayout().GetList<ReportLayout>(new Dictionary<string, dynamic> { { "Report", report.ID } }).ToList();
            report.ReportTaskList = new ReportTask().GetList<ReportTask>(new Dictionary<string, dynamic> { { "Report", report.ID} }).ToList();

            return report;
        }

        /// <summary>
        /// Same as GetExportableReport, but for a datasource: it returns null for an unknown ID and
        /// otherwise assigns and saves an ExportGuid when one is missing.
        /// </summary>
        private Datasource GetExportableDatasource(long datasourceId)
        {
            Datasource datasource = new Datasource().LoadById<Datasource>(datasourceId);

            this.reportService.CheckHasPermittedCategory(datasource);

            if(datasource == null)
            {
                return null;
            }

            if(datasource.ExportGuid == Guid.Empty)
            {
                datasource.ExportGuid = Guid.NewGuid();
                datasource.Save();
            }

            // The queries, relations and filters are looked up by the Datasource foreign key and
            // stored on the object, so they are serialised with it.
            datasource.ReportQueryList = new ReportQuery().GetList<ReportQuery>(new Dictionary<string, dynamic> { { "Datasource", datasource.ID } }).ToList();
            datasource.ReportRelationList = new ReportRelation().GetList<ReportRelation>(new Dictionary<string, dynamic> { { "Datasource", datasource.ID } }).ToList();
            datasource.ReportFilterList = new ReportFilter().GetList<ReportFilter>(new Dictionary<string, dynamic> { { "Datasource", datasource.ID } }).ToList();

            // A filter with a Lookup ID above 0 gets its lookup record attached. ImportDatasource
            // saves that lookup as a new row and repoints the filter to it.
            foreach (IReportFilter filter in datasource.ReportFilters)
            {
                if (filter.Lookup > 0)
                {
                    filter.ReportLookup = new ReportLookup().LoadById<ReportLookup>(filter.Lookup);
                }
            }

            return datasource;
        }

        [Authorization]
        [HttpPost]
        [Route("ExportDatasources")]
        public HttpResponseMessage ExportDatasources(List<long> datasourceIds, string filePath)
        {
            ReportExport export = new ReportExport();

            foreach (var datasourceId in datasourceIds)
            {
                var exportableDatasource = this.GetExportableDatasource(datasourceId);
                // Every requested ID is added, including a null result for an unknown ID.
                export.DatasourceRecords.Add(new ImportRecord<Datasource>(exportableDatasource));

            }

            // Unlike ExportReports, this serialises the export to XML text itself and returns that
            // string as the JSON body.
            XmlSerializer serializer = new XmlSerializer(typeof(ReportExport));
            EncodingStringWriter writer = new EncodingStringWriter(Encoding.UTF8);
            serializer.Serialize(writer, export);
            return JsonResponse(writer.ToString(), HttpStatusCode.OK);
        }

        [Authorization]
        [HttpPost]
        [Route("ImportReports")]
        public HttpResponseMessage ImportReports(ReportExport reportExport)
        {

            // First pass, before anything is written: every incoming datasource is checked, along
            // with any existing datasource it replaces by name. If a check throws, nothing has
            // been saved yet.
            foreach (var datasourceRecord in reportExport.DatasourceRecords)
            {
                this.reportService.CheckHasPermittedCategory(datasourceRecord.ImportObject);

                if (datasourceRecord.ReplacedName != null)
                {
                    Datasource existingDatasource = new Datasource().GetList<Datasource>(new Dictionary<string, dynamic> { { "Name", datasourceRecord.ReplacedName } }).FirstOrDefault();

                    if (existingDatasource != null)
                    {
                        this.reportService.CheckHasPermittedCategory(existingDatasource);
                    }
                }
            }

            // Runs the same pre-checks for reports and the stored reports they would replace by
            // name.
            foreach (var reportRecord in reportExport.ReportRecords)
            {
                this.reportService.CheckHasPermittedCategory(reportRecord.ImportObject);

                if (reportRecord.ReplacedName != null)
                {
                    ReportModel existingReport = new ReportModel().GetList<ReportModel>(new Dictionary<string, dynamic> { { "Name", reportRecord.ReplacedName } }).FirstOrDefault();

                    if (existingReport != null)
                    {
                        this.reportService.CheckHasPermittedCategory(existingReport);
                    }
                }
            }

            // Datasources are saved before reports. ImportDatasource rewrites each report's
            // Datasource key to the newly saved ID, and that rewrite must happen before the
            // reports are saved.
            foreach (var datasourceRecord in reportExport.DatasourceRecords)
            {
                ImportDatasource(datasourceRecord, reportExport.ReportRecords);
            }

            foreach (var reportRecord in reportExport.ReportRecords)
            {
                ImportReport(reportRecord);
            }

            return JsonResponse("Import successful.", HttpStatusCode.OK);
        }

        /// <summary>
        /// Saves one imported datasource and replaces its queries, relations, filters and lookups
        /// with the ones in the payload. It also rewrites report records that referenced the
        /// datasource's exported ID.
        /// </summary>
        private void ImportDatasource(ImportRecord<Datasource> datasourceRecord, List<ImportRecord<ReportModel>> reportRecords)
        {
            var datasource = datasourceRecord.ImportObject;

            // The exported ID is kept before it is overwritten, because it is the key the report
            // records still use.
            var originalID = datasource.ID;

            // A ReplacedName that matches an existing datasource takes over that row's ID.
            // Otherwise the ID becomes -1, the value this import uses for records that do not
            // reuse an existing row.
            if (datasourceRecord.ReplacedName != null)
            {
                Datasource existingDatasource = new Datasource().GetList<Datasource>(new Dictionary<string, dynamic> { { "Name", datasourceRecord.ReplacedName } }).FirstOrDefault();

                datasource.ID = existingDatasource != null ? existingDatasource.ID : -1;
            }
            else
            {
                datasource.ID = -1;
            }

            // If another datasource already holds this ExportGuid and is not the one being
            // replaced by name, the import gets a fresh GUID. This keeps two rows from sharing
            // one. Reports make the same test by ID rather than by name.
            Datasource guidChecker = new Datasource().GetList<Datasource>(new Dictionary<string, dynamic> { { "ExportGuid", datasource.ExportGuid } }).FirstOrDefault();

            if (guidChecker != null && guidChecker.Name != datasourceRecord.ReplacedName)
            {
                datasource.ExportGuid = Guid.NewGuid();
            }

            datasource.Name = datasourceRecord.Name;

            datasource.Save();

            //Replace Foreign keys in Reports
            foreach (var reportRecord in reportRecords.Where(r => r.ImportObject.Datasource == originalID))
            {
                reportRecord.ImportObject.Datasource = datasource.ID;
            }

            //Deletes existing Relations, Queries and Filters

            ReportFilter reportFilter = new ReportFilter();

            Dictionary<string, dynamic> reportFilterFilter = new Dictionary<string, dynamic>();

            reportFilterFilter.Add("Datasource", datasource.ID);

            // Clears the children already stored under the target ID. This only removes rows when
            // an existing datasource is being replaced.
            foreach (var filter in reportFilter.GetList<ReportFilter>(reportFilterFilter))
            {
                filter.Delete();
            }
            ReportQuery reportQuery = new ReportQuery();

            Dictionary<string, dynamic> reportQueryFilter = new Dictionary<string, dynamic>();

            reportQueryFilter.Add("Datasource", datasource.ID);

            foreach (var query in reportQuery.GetList<ReportQuery>(reportQueryFilter))
            {
                query.Delete();
            }
            ReportRelation reportRelation = new ReportRelation();

            Dictionary<string, dynamic> reportRelationFilter = new Dictionary<string, dynamic>();

            reportRelationFilter.Add("Datasource", datasource.ID);

            foreach (var relation in reportRelation.GetList<ReportRelation>(reportRelationFilter))
            {
                relation.Delete();
            }

            //Actual Upsert

            foreach (var filter in datasource.ReportFilters)
            {
                // Each child is saved with ID -1 and the new datasource key.
                filter.ID = -1;
                filter.Datasource = datasource.ID;
                // The lookup is saved first so that its resulting ID can be written into
                // filter.Lookup before the filter itself is saved.
                if(filter.ReportLookup != null)
                {
                    filter.ReportLookup.ID = -1;
                    filter.ReportLookup.Save();
                    filter.Lookup = filter.ReportLookup.ID;
                }
                filter.Save();
            }

            foreach (var query in datasource.ReportQueries)
            {
                query.ID = -1;
                query.Datasource = datasource.ID;
                query.Save();
            }

            foreach (var relation in datasource.ReportRelations)
            {
                relation.ID = -1;
                relation.Datasource = datasource.ID;
                relation.Save();
            }
        }

        /// <summary>
        /// Saves one imported report, writes its embedded template files, and replaces its tasks
        /// and layouts with those in the payload.
        /// </summary>
        private void ImportReport(ImportRecord<ReportModel> reportRecord)
        {
            var report = reportRecord.ImportObject;

            // Uses the same ID rule as datasources: a name match reuses the existing row's ID,
            // otherwise the ID is -1.
            if (reportRecord.ReplacedName != null)
            {
                ReportModel existingReport = new ReportModel().GetList<ReportModel>(new Dictionary<string, dynamic> { { "Name", reportRecord.ReplacedName } }).FirstOrDefault();

                report.ID = existingReport != null ? existingReport.ID : -1;
            }
            else
            {
                report.ID = -1;
            }

            ReportModel guidChecker = new ReportModel().GetList<ReportModel>(new Dictionary<string, dynamic> { { "ExportGuid", report.ExportGuid } }).FirstOrDefault();

            // A GUID held by a different report ID is replaced with a new one. If the holder is
            // the report being overwritten, the GUID is kept.
            if (guidChecker != null && guidChecker.ID != report.ID)
            {
                report.ExportGuid = Guid.NewGuid();
            }

            report.Name = reportRecord.Name;
            

            report.Save();

            if (report.ReportType == ReportType.BIC && reportRecord.ExcelTemplates != null)
            {
                // Each template is written to the path from the LayoutData of the layout at the
                // same index. A null entry, invalid Base64, a missing layout or a rejected path
                // raises an exception that the empty catch swallows, and the loop moves on to the
                // next template.
                for (int i = 0; i < reportRecord.ExcelTemplates.Count; i++)
                {
                    try
                    {
                        string templatepath = GetExcelTemplatePath(report.ReportLayoutList[i].LayoutData);

                        byte[] templateBytes = Convert.FromBase64String(reportRecord.ExcelTemplates[i]);

                        File.WriteAllBytes(templatepath, templateBytes);
                    }
                    catch
                    {

                    }
                }
            }

            //Deletes existing Tasks 
            
            ReportTask reportTask = new ReportTask();

            Dictionary<string, dynamic> reportTaskFilter = new Dictionary<string, dynamic>();

            reportTaskFilter.Add("Report", report.ID);

            // Existing tasks and layouts under the saved report ID are deleted before the
            // payload's copies are inserted, so repeated imports do not pile up children.
            foreach (var task in reportTask.GetList<ReportTask>(reportTaskFilter))
            {
                task.Delete();
            }

            //Delete Existing Layouts

            ReportLayout reportLayout = new ReportLayout();

            Dictionary<string, dynamic> reportLayoutFilter = new Dictionary<string, dynamic>();

            reportLayoutFilter.Add("Report", report.ID);

            foreach (var layout in reportLayout.GetList<ReportLayout>(reportLayoutFilter))
            {
                layout.Delete();
            }

            //Actual Upsert

            foreach (var task in report.ReportTasks)
            {
                // Each task and layout is saved with ID -1 and linked to the report's saved ID.
                task.ID = -1;
                task.Report = report.ID;
                task.Save();
            }

            foreach (var layout in report.ReportLayouts)
            {
                layout.ID = -1;
                layout.Report = report.ID;
                layout.Save();
            }

        }
    }
}
