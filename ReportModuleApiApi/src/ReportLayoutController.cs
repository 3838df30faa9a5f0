/*
 * Serves report layouts over HTTP and gates each read, write or export on the owning report's
 * category through ReportService. List and lookup endpoints load layouts and keep only those whose
 * report passes the category check. Update and import check the report a layout names, and update
 * also checks the stored layout's report when the ID already exists. Export runs the report's data
 * source, trims each table to a sample, merges it with a stored layout or none, and streams the
 * generated text as a download. Other endpoints list PDF report categories, serve the designer
 * installer file, and return a category's data source as XML with its schema.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.Http;
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Extentions;
using TorviVan.Attributes;
using TorviVan.Controllers;
using Newtonsoft.Json;
using ReportContracts.Exceptions;
using ReportContracts.Models;
using ReportModule.BLL.Helpers;
using ReportModule.BLL.Services;
using ReportModuleApi.Models;
using Lordenix.Helpers;
using Lordenix.Report;
using System.Xml.Serialization;
using System.Net.Http;
using System.Net;

namespace ReportModuleApi.Api
{
    /// <summary>
    /// WebApi controller for <see cref="ReportLayout"/> functionality
    /// </summary>
    [RoutePrefix("api/reportlayout")]
    [System.Web.Http.Cors.EnableCors("*", "*", "*")]
    public class ReportLayoutController : BaseApiController
    {
        /// <summary>
        /// Row cap for sample data sent with an exported layout; larger tables are cut back to this
        /// many rows.
        /// </summary>
        public const int MAX_ROWS_EXAMPLE_DATA = 30;
        private readonly ReportService reportService;

        /// <Summary>
        ///Initializes a new instance of the <see cref="ReportLayoutController"/> class
        /// </Summary>
        public ReportLayoutController()
        {
            // This instance has no core set, so export builds a second service with SetCore(Core)
            // for data access.
            this.reportService = new ReportService();
        }

        /// <summary>
        /// Gets a list of all report layouts
        /// </summary>
        /// <returns>Returns a list of all the report layouts</returns>
        [AuthorizationAttribute]
        [HttpGet, Route("Get")]
        public HttpResponseMessage Get()
        {
            // Loads every report and keeps those in permitted categories; the layouts below are
            // matched against this list with Any, so cost grows with layouts times permitted
            // reports.
            var permittedReports = reportService.FilterByPermittedCategories(new ReportModel().GetList<ReportModel>()).ToList();
            var result = new ReportLayout().GetList<ReportLayout>().Where(l => permittedReports.Any(r => r.ID == l.Report)).ToList();
            return JsonResponse(result);
        }

        /// <summary>
        /// Get all the layouts from the parent report.
        /// </summary>
        /// <param name="reportId">The report identifier.</param>
        /// <returns></returns>
        [AuthorizationAttribute]
        [HttpGet, Route("GetAll")]
        public HttpResponseMessage GetAll(long reportId)
        {
            ReportModel report = new ReportModel().LoadById<ReportModel>(reportId);
            // The check runs before the layout query, so a caller without the category gets no
            // layouts.
            reportService.CheckHasPermittedCategory(report);

            var reportLayouts = new ReportLayout().GetList<ReportLayout>(new Dictionary<string, object> { { "Report", reportId } });
            return JsonResponse(reportLayouts);
        }

        /// <summary>
        /// Get the specified layout
        /// </summary>
        /// <param name="id">The identification.</param>
        /// <returns></returns>
        [AuthorizationAttribute]
        [HttpGet, Route("Get")]
        public HttpResponseMessage Get(long id)
        {
            var reportLayout = new ReportLayout().GetList<ReportLayout>(new Dictionary<string, object> { { "ID", id } }).FirstOrDefault();
            // A missing layout returns a plain message through JsonResponse rather than an error
            // status, so callers must inspect the body.
            if (reportLayout == null)
                return JsonResponse("Layout does not exist");

            ReportModel report = new ReportModel().LoadById<ReportModel>(reportLayout.Report);
            // Permission comes from the layout's parent report, not from the id passed in.
            reportService.CheckHasPermittedCategory(report);
            return JsonResponse(reportLayout);
        }

        /// <summary>
        /// Deletes the specified layout
        /// </summary>
        /// <param name="id">The identification.</param>
        /// <returns></returns>
        [AuthorizationAttribute]
        [HttpGet, Route("Delete")]
        public HttpResponseMessage Delete(long id)
        {
            var reportLayout = new ReportLayout().GetList<ReportLayout>(new Dictionary<string, object> { { "ID", id } }).FirstOrDefault();
            if (reportLayout == null)
                return JsonResponse("Layout does not exist");

            ReportModel report = new ReportModel().LoadById<ReportModel>(reportLayout.Report);
            // The layout is deleted only after the parent report passes the category check.
            reportService.CheckHasPermittedCategory(report);
            
            reportLayout.Delete();
            return JsonResponse("Layout deleted");
        }

        /// <summary>
        /// Updates the specified layout
        /// </summary>
        /// <param name="reportLayout">The report layout.</param>
        /// <returns></returns>
        [AuthorizationAttribute]
        [HttpPost, Route("Update")]
        public HttpResponseMessage Update(ReportLayout reportLayout)
        {
            if (reportLayout == null)
            {
                throw new ArgumentNullException("reportLayout");
            }
            // For an existing ID the stored layout's report is checked first, so a layout in a
            // category the caller lacks can't be edited by posting a different Report value.
            if (reportLayout.ID > 0)
            {
                var existingLayout = new ReportLayout().GetList<ReportLayout>(new Dictionary<string, object> { { "ID", reportLayout.ID } }).FirstOrDefault();
                if (existingLayout != null)
                    reportService.CheckHasPermittedCategory(new ReportModel().LoadById<ReportModel>(existingLayout.Report));
            }
            // The report named in the posted layout is checked as well, so a layout can't be
            // attached to a report outside the caller's categories.
            ReportModel report = new ReportModel().LoadById<ReportModel>(reportLayout.Report);
            reportService.CheckHasPermittedCategory(report);
            reportLayout.Save(false);
            return JsonResponse(reportLayout.ID);
        }

        /// <summary>
        /// Import report layout via XML from the UI.
        /// Eg. Report layout exported from the PDF designer.
        /// </summary>
        /// <param name="reportLayout">The report layout.</param>
        /// <returns></returns>
        [AuthorizationAttribute]
        [HttpPost, Route("ImportPDFLayoutDataXML")]
        public HttpResponseMessage ImportPDFLayoutDataXML(ReportLayout reportLayout)
        {
            if (reportLayout == null)
            {
                throw new ArgumentNullException("reportLayout");
            }

            ReportModel report = new ReportModel().LoadById<ReportModel>(reportLayout.Report);
            reportService.CheckHasPermittedCategory(report);

            XmlSerializer xmlSerializer = new XmlSerializer(typeof(PDFReportXML));
            // LayoutData arrives as the full designer XML and is parsed as PDFReportXML; malformed
            // XML makes Deserialize throw before anything is saved.
            PDFReportXML pdfReportXml = (PDFReportXML)xmlSerializer.Deserialize(new StringReader(reportLayout.LayoutData));

            reportLayout.LayoutData = pdfReportXml.XtraReport; //Strip the XML contents, save only the LayoutData
            reportLayout.Save(false);
            return JsonResponse(reportLayout.ID);
        }

        /// <summary>
        /// Export report layout via XML from the API for use in the PDF/Report designer.
        /// </summary>
        /// <param name="reportId">The report identifier.</param>
        /// <param name="reportLayoutId">The id of the layout that's being exported..</param>
        /// <param name="layoutName">The name of the layout that's being exported. If null, it'll use the report name.</param>
        /// <param name="parametersJson">The parameters.</param>
        /// <returns></returns>
        [AuthorizationAttribute]
        [HasURLToken]
        [HttpGet, Route("ExportPDFLayoutDataXML")]
        public HttpResponseMessage ExportPDFLayoutDataXML(string jwttoken, long reportId, long reportLayoutId, string layoutName, string parametersJson = null)
        {
            // Without parametersJson the data source runs with null parameters.
            Dictionary<string, object> parameters = parametersJson != null ? JsonConvert.DeserializeObject<ReportParameterModel>(parametersJson).GetParameters() : null;
            ReportModel report = new ReportModel().LoadById<ReportModel>(reportId);
            // The checking service gets Core passed in, while the data below comes from a second
            // instance bound to the same Core.
            this.reportService.CheckHasPermittedCategory(report, Core);

            ReportService reportService = new ReportService().SetCore(Core);

            var ds = reportService.GetDataSetForDataSource(report.Datasource, parameters);

            //Get only first 30 rows of each table
            foreach (var table in ds.Tables)
            {
                // Removes the last row until 30 remain, keeping the first rows; for example a
                // 45-row table loses 15 rows and keeps rows 0 to 29, and tables of 30 or fewer are
                // left alone.
                while (((DataTable)table).Rows.Count > MAX_ROWS_EXAMPLE_DATA)
                {
                    ((DataTable)table).Rows.RemoveAt(((DataTable)table).Rows.Count - 1);
                }
            }

            string layoutData = null;
            //Retrieve the existing layout
            if (reportLayoutId > 0)
            {
                ReportLayout reportLayout = new ReportLayout().LoadById<ReportLayout>(reportLayoutId);
                // The stored layout's own report is checked too, since reportLayoutId need not
                // belong to reportId.
                this.reportService.CheckHasPermittedCategory(new ReportModel().LoadById<ReportModel>(reportLayout.Report), Core);
                layoutData = reportLayout.LayoutData;
                layoutName = layoutName ?? reportLayout.LayoutName;
            }
            // Name order is the layoutName argument, then the stored layout's name, then the
            // report name; with a null argument and a stored name "Invoice A" the file becomes
            // "Invoice A.asrl".
            layoutName = layoutName ?? report.Name;

            // layoutData stays null when reportLayoutId is 0 or less, so the generator gets only
            // the sample data and the name.
            var result = reportService.GeneratePDFReportXML(ds, layoutData, layoutName);
            // The "new" fallback applies only when the argument, the stored layout name and the
            // report name are all null.
            return reportService.CreateDownloadHttpResponse(ReportHelper.Instance.GenerateStreamFromString(result), (layoutName ?? "new") + ".asrl");

        }

        /// <summary>
        /// Gets only the PDF report categories.
        /// </summary>
        /// <returns></returns>
        [AuthorizationAttribute]
        [HttpGet, Route("GetPDFReportCategories")]
        public HttpResponseMessage GetPDFReportCategories()
        {
            // Despite the variable name, this holds every PDF-type report in a permitted category.
            var reportsInFavourites = reportService.FilterByPermittedCategories(new ReportModel().GetList<ReportModel>(new Dictionary<string, object> { { "ReportType", (long)ReportContracts.Enums.ReportType.PDF } }));
            var reportCore = ModelCoreProviderHelper.CoreFetcher();
            var result = new List<ReportingCategory>();
            // One category is loaded per report, so a category shared by several reports appears
            // once for each of them in the result.
            foreach (var r in reportsInFavourites)
            {
                var reportCategory = new ReportingCategory(reportCore);
                reportCategory.Load(r.ReportCategory);
                result.Add(reportCategory);
            }
            return JsonResponse(result);
        }

        [AuthorizationAttribute]
        [HasURLToken]
        [HttpGet, Route("DownloadLayoutEditor")]
        public HttpResponseMessage DownloadLayoutEditor(string jwttoken)
        {
            ReportSettings settings = new ReportSettings();
            settings.Load();

            // A missing installer gives 404 with a message naming the configured path, and the
            // same message is written to the log.
            if (!System.IO.File.Exists(settings.LayoutEditorDownloadLocation))
            {
                HttpResponseMessage r = new HttpResponseMessage(HttpStatusCode.NotFound);
                string msg = "Layout editor installer not found on the server at download location: " + settings.LayoutEditorDownloadLocation +
                    ". Change the LayoutEditorDownloadLocation setting or make sure the installer is at the specified location.";
                r.Content = new StringContent(msg);
                ModelCoreProviderHelper.CoreFetcher().LogManager.Write(msg);
                return r;
            }
            // The file is served under the fixed name ReportDesigner.msi whatever it is called on
            // disk.
            return reportService.CreateDownloadHttpResponse(new FileStream(settings.LayoutEditorDownloadLocation,
                FileMode.Open, FileAccess.Read), "ReportDesigner.msi");
        }

        [AuthorizationAttribute]
        public HttpResponseMessage GetDataSourceForReportCategory(long reportCategoryId)
        {
            // Only the first report found in the category supplies the data source.
            var report = new ReportModel().GetList<ReportModel>(new Dictionary<string, object> { { "ReportCategory", reportCategoryId } }).FirstOrDefault();
            reportService.CheckHasPermittedCategory(report);
            var queryResult = reportService.GetRootTableFromRunningMainQuery(report.Datasource, null);
            StringWriter stringWriter = new StringWriter();
            // WriteSchema puts the table schema before the rows, so the client can rebuild the
            // column types from the returned string.
            queryResult.Data.WriteXml(stringWriter, System.Data.XmlWriteMode.WriteSchema);
            return JsonResponse(stringWriter.ToString());
        }
    }
}
