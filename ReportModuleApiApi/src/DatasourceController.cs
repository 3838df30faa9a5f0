/*
 * Exposes HTTP endpoints that list, read, save, delete and upsert Datasource records, each marked
 * with the Authorization attribute. Write paths check category permission through the shared
 * ReportService twice: first on the stored record when one exists, then on the incoming payload.
 * This means a caller can neither edit a record outside their categories nor move one into a
 * category they lack. Deletion is refused while any ReportModel still references the datasource.
 * Insert and Upsert give new records a fresh ExportGuid when none was supplied.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

using TorviVan.Controllers;
using TorviVan.Attributes;

using ReportContracts.Exceptions;
using ReportContracts.Models;
using ReportModule.BLL.Services;
using Lordenix.Helpers.Extentions;
using Lordenix.Report;
using Lordenix.Helpers;

namespace ReportModuleApi.Api { [RoutePrefix("api/datasource")] [EnableCors("*", "*", "*")]
    public class DatasourceController : BaseApiController { private readonly ReportService reportService;
        /// <summary>
        /// Each controller instance creates its own ReportService, and every permission check and
        /// the datasource deletion go through it.
        /// </summary>
        public DatasourceController() { reportService = new ReportService(); }

        /// <summary>
        /// Loads datasources whose Unfinished field matches 0. Records in forbidden categories are
        /// dropped by FilterByPermittedCategories instead of failing the whole request.
        /// </summary>
        [Authorization] public HttpResponseMessage Get() { ModelCoreProviderHelper.CoreFetcher(); var datasource = new Datasource().GetList<Datasource>(new Dictionary<string, object> { { "Unfinished", 0 } }); return JsonResponse(reportService.FilterByPermittedCategories(datasource), System.Net.HttpStatusCode.OK); }

        /// <summary>
        /// An unknown id throws RecordNotFoundException. A found record outside the caller's
        /// categories is rejected by CheckHasPermittedCategory before anything is returned.
        /// </summary>
        [HttpGet] [Authorization] public HttpResponseMessage Get(long id) { var datasource = new Datasource().LoadById(id); if (datasource == null) { throw new RecordNotFoundException("Datasource not found."); }

            reportService.CheckHasPermittedCategory(datasource); return JsonResponse(datasource, System.Net.HttpStatusCode.OK); }

        /// <summary>
        /// When the payload carries a positive ID of a stored record, the stored record's category
        /// is checked first. Changing the category in the payload therefore cannot take over a
        /// record the caller may not touch. The payload's own category is checked afterwards.
        /// </summary>
        [HttpPost] [Authorization] public HttpResponseMessage Post(Datasource datasource) { if (datasource == null) { throw new ArgumentNullException("datasource"); }

            if (datasource.ID > 0) { var exists = new Datasource().LoadById(datasource.ID); if (exists != null) { reportService.CheckHasPermittedCategory(exists); } }

            // Save is reached only after both checks pass, and the response echoes the saved
            // object.
            reportService.CheckHasPermittedCategory(datasource); datasource.Save(); return JsonResponse(datasource, System.Net.HttpStatusCode.OK); }

        /// <summary>
        /// Mirrors Post: the ID inside the body selects the stored record whose category is checked
        /// before saving.
        /// </summary>
        [HttpPut] [Authorization] public HttpResponseMessage Put(long id, [FromBody]Datasource datasource) { if (datasource == null) { throw new ArgumentNullException("datasource"); }

            if (datasource.ID > 0) { var exists = new Datasource().LoadById(datasource.ID); if (exists != null) { reportService.CheckHasPermittedCategory(exists); } }

            reportService.CheckHasPermittedCategory(datasource); datasource.Save(); return JsonResponse(datasource, System.Net.HttpStatusCode.OK); }

        /// <summary>
        /// Order matters: existence first, then permission, then the dependency check, so
        /// permission is enforced before the dependent-report query runs. Any ReportModel whose
        /// Datasource field equals id blocks deletion with a 400 response.
        /// </summary>
        [HttpGet] [Route("Delete")] [Authorization] public HttpResponseMessage Delete(long id) { var datasource = new Datasource().LoadById(id); if (datasource == null) { throw new RecordNotFoundException("Datasource does not exist."); }

            reportService.CheckHasPermittedCategory(datasource); if (new ReportModel().GetList<ReportModel>(new Dictionary<string, object> { { "Datasource", id } }).Any()) { return JsonResponse("Existing reports depend on this datasource", System.Net.HttpStatusCode.BadRequest); }

            reportService.DeleteDatasource(datasource); return JsonResponse("Datasource Deleted", System.Net.HttpStatusCode.OK); }

        /// <summary>
        /// A payload whose positive ID already exists is rejected with InvalidOperationException. A
        /// positive ID that matches nothing falls through and is saved like a new record. Only the
        /// saved ID is returned.
        /// </summary>
        [HttpPost] [Route("Insert")] [Authorization] public HttpResponseMessage Insert(Datasource datasource) { if (datasource == null) { throw new ArgumentNullException("datasource"); }

            if (datasource.ID > 0) { var exists = new Datasource().LoadById(datasource.ID); if (exists != null) { throw new InvalidOperationException("Existing datasource can not be inserted."); }

                reportService.CheckHasPermittedCategory(exists); }

            // A missing ExportGuid (Guid.Empty) is replaced with a new one before saving; a
            // supplied one is kept.
            reportService.CheckHasPermittedCategory(datasource); if (datasource.ExportGuid == Guid.Empty) { datasource.ExportGuid = Guid.NewGuid(); }

            datasource.Save(); return JsonResponse(datasource.ID, System.Net.HttpStatusCode.OK); }

        /// <summary>
        /// Unlike Post, a missing record is an error here: ID 0 or an unknown ID throws
        /// RecordNotFoundException. Both the stored and the incoming category must be permitted.
        /// </summary>
        [HttpPost] [Route("Update")] [Authorization] public HttpResponseMessage Update(Datasource datasource) { if (datasource == null) { throw new ArgumentNullException("datasource"); }

            var exists = (new Datasource()).LoadById(datasource.ID); if (exists == null) { throw new RecordNotFoundException("Datasource does not exist."); }

            reportService.CheckHasPermittedCategory(exists); reportService.CheckHasPermittedCategory(datasource);

            datasource.Save(); return JsonResponse(datasource.ID, System.Net.HttpStatusCode.OK); }

        [HttpPost] [Route("Upsert")] [Authorization] public HttpResponseMessage Upsert(Datasource datasource) { if (datasource == null) { throw new ArgumentNullException("datasource"); }

            // An ID that points at nothing is reset to 0, so the record counts as new in the
            // ExportGuid step below. For example, ID 42 with no stored row becomes ID 0.
            if (datasource.ID > 0) { var exists = (new Datasource()).LoadById(datasource.ID); if (exists == null) { datasource.ID = 0; } else { reportService.CheckHasPermittedCategory(exists); } }

            reportService.CheckHasPermittedCategory(datasource);

            // Only new records (ID 0 or below, including those reset above) get a generated
            // ExportGuid. Existing ones keep whatever the payload holds, even Guid.Empty.
            if (datasource.ID <= 0 && datasource.ExportGuid == Guid.Empty) { datasource.ExportGuid = Guid.NewGuid(); }

            datasource.Save(); return JsonResponse(datasource.ID, System.Net.HttpStatusCode.OK); }

        /// <summary>
        /// Resolves a login ID in order: the DbLogin of the datasource's first query flagged
        /// MainQuery, then the ID of the login named DefaultReportModuleUser.
        /// </summary>
        [HttpGet] [Route("GetDefaultDBLoginID")] [Authorization] public HttpResponseMessage GetDefaultDBLoginID(long datasourceId) { var query = new ReportQuery().GetList<ReportQuery>(new Dictionary<string, object> { { "Datasource", datasourceId }, { "MainQuery", true } }).FirstOrDefault(); if (query != null) { return JsonResponse(query.DbLogin, System.Net.HttpStatusCode.OK); }

            // When neither lookup finds anything, the literal 1 is returned.
            var dbLogin = new DatareaderLogins().GetList<DatareaderLogins>(new Dictionary<string, object> { { "Name", "DefaultReportModuleUser" } }).FirstOrDefault(); if (dbLogin != null) { return JsonResponse(dbLogin.ID, System.Net.HttpStatusCode.OK); } return JsonResponse(1, System.Net.HttpStatusCode.OK); } } }
