/*
 * Manages task addresses over HTTP, each attached to a report task through its ReportTask field.
 * Permission is resolved in two hops by CheckReportTaskPermitted: from the report task to its
 * report, and then the report is passed to ReportService.CheckHasPermittedCategory. Read and
 * delete load the address first to find its task. Update checks both the stored task and the
 * posted task, and Insert rejects a body whose positive ID already exists.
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
    [RoutePrefix("api/taskaddress")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class TaskAddressController : BaseApiController
    {
        private readonly ReportService reportService;
        public TaskAddressController()
        {
            reportService = new ReportService();
        }

        [Authorization]
        [HttpGet]
        [Route("GetAll")]
        public HttpResponseMessage GetAll(long reportTaskId)
        {
            // The task ID from the query is checked directly, before any address is read.
            CheckReportTaskPermitted(reportTaskId);

            var taskAddresses = new TaskAddress().GetList<TaskAddress>(new Dictionary<string, object>() {
                { "ReportTask", reportTaskId }
            });

            return this.JsonResponse(taskAddresses, HttpStatusCode.OK);
        }

        [Authorization]
        [HttpGet]
        [Route("Get")]
        public HttpResponseMessage Get(long id)
        {
            var taskAddress = new TaskAddress().GetList<TaskAddress>(new Dictionary<string, object>() {
                { "ID", id }
            }).FirstOrDefault();

            if (taskAddress == null)
            {
                // A missing address answers with status 200 and a message string, not an error
                // code.
                return JsonResponse("Task address does not exist", HttpStatusCode.OK);
            }

            // The address must be loaded first, because the task to check comes from its
            // ReportTask field.
            CheckReportTaskPermitted(taskAddress.ReportTask);

            return this.JsonResponse(taskAddress, HttpStatusCode.OK);
        }

        [Authorization]
        [HttpGet]
        [Route("Delete")]
        public HttpResponseMessage Delete(long id)
        {
            var taskAddress = new TaskAddress().GetList<TaskAddress>(new Dictionary<string, object>() {
                { "ID", id }
            }).FirstOrDefault();

            if (taskAddress == null)
            {
                return JsonResponse("Task address does not exist", HttpStatusCode.OK);
            }

            // The row is deleted only after the permission check on the address's task has
            // returned.
            CheckReportTaskPermitted(taskAddress.ReportTask);

            taskAddress.Delete();

            return this.JsonResponse("Task deleted", HttpStatusCode.OK);
        }

        [Authorization]
        [HttpPost]
        [Route("Update")]
        public HttpResponseMessage Update(TaskAddress taskAddress)
        {
            if (taskAddress == null)
            {
                throw new ArgumentNullException("taskAddress");
            }

            // Only a positive ID can refer to a stored row, so the lookup is skipped for new
            // addresses.
            if (taskAddress.ID > 0)
            {
                var existing = new TaskAddress().GetList<TaskAddress>(new Dictionary<string, object>() {
                    { "ID", taskAddress.ID }
                }).FirstOrDefault();

                if (existing != null)
                {
                    // Checking the stored task means that changing ReportTask in the body still
                    // requires permission on the address's current task.
                    CheckReportTaskPermitted(existing.ReportTask);
                }
            }

            // The posted task is always checked, which for a new address is the only check.
            CheckReportTaskPermitted(taskAddress.ReportTask);

            taskAddress.Save(false);


            return this.JsonResponse(taskAddress.ID, HttpStatusCode.OK);
        }

        [Authorization]
        [HttpPost]
        [Route("Insert")]
        public HttpResponseMessage Insert(TaskAddress taskAddress)
        {
            if (taskAddress == null)
            {
                throw new ArgumentNullException("taskAddress");
            }

            if (taskAddress.ID > 0)
            {
                var existing = new TaskAddress().GetList<TaskAddress>(new Dictionary<string, object>() {
                    { "ID", taskAddress.ID }
                }).FirstOrDefault();

                if (existing != null)
                {
                    // Insert refuses to overwrite an existing row, but a positive ID with no
                    // stored row is still saved.
                    throw new InvalidOperationException("Existing task address can not be inserted.");
                }
            }

            CheckReportTaskPermitted(taskAddress.ReportTask);

            taskAddress.Save(false);


            return this.JsonResponse(taskAddress.ID, HttpStatusCode.OK);
        }

        /// <summary>
        /// Loads the report task and then its report, and checks the report's category. Every
        /// action in this controller calls it before reading or writing addresses.
        /// </summary>
        private void CheckReportTaskPermitted(long reportTaskId)
        {
            var reportTask = new ReportTask().LoadById<ReportTask>(reportTaskId);

            var report = new ReportModel().LoadById<ReportModel>(reportTask.Report);

            reportService.CheckHasPermittedCategory(report);
        }
    }
}
