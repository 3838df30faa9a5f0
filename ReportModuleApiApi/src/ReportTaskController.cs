/*
 * Provides HTTP endpoints to list, read, delete, update and insert report tasks, each belonging to
 * a report through its Report field. Access is decided per report: each action loads the
 * ReportModel and passes it to ReportService.CheckHasPermittedCategory before it reads or writes.
 * Update checks both the stored task's report and the posted one. Insert differs from Update in
 * refusing a body whose positive ID already matches a stored row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

using Lordenix.DataAwareObject;
using Lordenix.Helpers.Extentions;
using TorviVan.Attributes;
using TorviVan.Controllers;

using ReportContracts.Models;
using ReportModule.BLL.Services;

namespace ReportModuleApi.Api
{
    [RoutePrefix("api/reporttask")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ReportTaskController : BaseApiController
    {
        private readonly ReportService reportService;
        public ReportTaskController()
        {
            reportService = new ReportService();
        }

        [Authorization]
        [HttpGet]
        [Route("GetAll")]
        public HttpResponseMessage GetAll(long reportId)
        {
            // The report is loaded and checked before its tasks are listed.
            var report = new ReportModel().LoadById<ReportModel>(reportId);

            reportService.CheckHasPermittedCategory(report);

            var reportTasks = new ReportTask().GetList<ReportTask>(new Dictionary<string, object>() {
                { "Report", reportId }
            });

            return this.JsonResponse(reportTasks, HttpStatusCode.OK);
        }

        [Authorization]
        [HttpGet]
        [Route("Get")]
        public HttpResponseMessage Get(long id)
        {
            var reportTask = new ReportTask().GetList<ReportTask>(new Dictionary<string, object>() {
                { "ID", id }
            }).FirstOrDefault();

            if (reportTask == null)
            {
                // A missing task answers with status 200 and a message string, not an error code.
                return JsonResponse("Task does not exist", HttpStatusCode.OK);
            }

            // The task has to be loaded first, because the report to check comes from its Report
            // field.
            var report = new ReportModel().LoadById<ReportModel>(reportTask.Report);

            reportService.CheckHasPermittedCategory(report);

            return this.JsonResponse(reportTask, HttpStatusCode.OK);
        }

        [Authorization]
        [HttpGet]
        [Route("Delete")]
        public HttpResponseMessage Delete(long id)
        {
            var reportTask = new ReportTask().GetList<ReportTask>(new Dictionary<string, object>() {
                { "ID", id }
            }).FirstOrDefault();

            if (reportTask == null)
            {
                return JsonResponse("Task does not exist", HttpStatusCode.OK);
            }

            var report = new ReportModel().LoadById<ReportModel>(reportTask.Report);

            reportService.CheckHasPermittedCategory(report);

            reportTask.Delete();

            return this.JsonResponse("Task deleted", HttpStatusCode.OK);
        }

        [Authorization]
        [HttpPost]
        [Route("Update")]
        public HttpResponseMessage Update(ReportTask reportTask)
        {
            if (reportTask == null)
            {
                throw new ArgumentNullException("reportTask");
            }

            // The stored row's report is checked as well as the posted one, so editing Report in
            // the body still requires permission on the task's current report.
            var existing = new ReportTask().GetList<ReportTask>(new Dictionary<string, object>() {
                { "ID", reportTask.ID }
            }).FirstOrDefault();

            if (existing != null)
            {
                reportService.CheckHasPermittedCategory(new ReportModel().LoadById<ReportModel>(existing.Report));
            }

            // For a new task no stored row exists, and only this check applies.
            var report = new ReportModel().LoadById<ReportModel>(reportTask.Report);

            reportService.CheckHasPermittedCategory(report);

            reportTask.Save(false);


            return this.JsonResponse(reportTask.ID, HttpStatusCode.OK);
        }

        [Authorization]
        [HttpPost]
        [Route("Insert")]
        public HttpResponseMessage Insert(ReportTask reportTask)
        {
            if (reportTask == null)
            {
                throw new ArgumentNullException("reportTask");
            }

            // An ID of 0 or less skips the lookup entirely. A positive ID that matches a stored
            // row is rejected, while a positive ID that matches nothing is saved.
            if (reportTask.ID > 0)
            {
                var existing = new ReportTask().GetList<ReportTask>(new Dictionary<string, object>() {
                    { "ID", reportTask.ID }
                }).FirstOrDefault();

                if (existing != null)
                {
                    throw new InvalidOperationException("Existing report task can not be inserted.");
                }
            }

            var report = new ReportModel().LoadById<ReportModel>(reportTask.Report);

            reportService.CheckHasPermittedCategory(report);

            reportTask.Save(false);


            // The response carries the ID as it stands after Save.
            return this.JsonResponse(reportTask.ID, HttpStatusCode.OK);
        }
    }
}
