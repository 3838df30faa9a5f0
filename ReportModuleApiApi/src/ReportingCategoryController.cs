/*
 * Serves report categories over HTTP for listing, reading, deleting and updating. Unlike the other
 * report controllers, it works on category IDs directly and checks them with
 * ReportService.CheckCategoryPermitted. The list action instead filters its results through an
 * IPermissionService that MEF composition supplies in the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

using ElriDex.UserModule.Services;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using TorviVan.Attributes;
using TorviVan.Controllers;

using ReportContracts.Models;
using ReportModule.BLL.Services;

namespace ReportModuleApi.Api
{
    [RoutePrefix("api/reportingcategory")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ReportingCategoryController : BaseApiController
    {
        /// <summary>
        /// This field is filled by CompositionHelper.MefCompose in the constructor and stays null
        /// until that call has run.
        /// </summary>
        [Import(typeof(IPermissionService))]
        public IPermissionService permissionService;

        private readonly ReportService reportService;
        public ReportingCategoryController()
        {
            reportService = new ReportService();

            // Composition has to run here so that permissionService is set before the list action
            // uses it.
            CompositionHelper.MefCompose(this);
        }

        [Authorization]
        [HttpGet]
        public HttpResponseMessage Get()
        {
            // All categories are loaded and then reduced to those the caller holds object
            // permission for.
            var reportCategories = new ReportingCategory().GetList<ReportingCategory>();

            return JsonResponse(permissionService.FilterByObjectPermissions(reportCategories), HttpStatusCode.OK);
        }

        [Authorization]
        [HttpGet]
        public HttpResponseMessage Get(long id)
        {
            // The permission check runs on the requested ID before the category is loaded, so it
            // also runs for an ID that does not exist.
            reportService.CheckCategoryPermitted(id);

            var reportCategory = new ReportingCategory().GetList<ReportingCategory>(new Dictionary<string, object>() {
                { "ID", id }
            }).FirstOrDefault();

            if (reportCategory == null)
            {
              return JsonResponse("Category does not exist", HttpStatusCode.OK);
            }

            return this.JsonResponse(reportCategory, HttpStatusCode.OK);
        }

        [Authorization]
        [HttpGet]
        [Route("Delete")]
        public HttpResponseMessage Delete(long id)
        {
            reportService.CheckCategoryPermitted(id);

            var reportCategory = new ReportingCategory().GetList<ReportingCategory>(new Dictionary<string, object>() {
                { "ID", id }
            }).FirstOrDefault();

            if (reportCategory == null)
            {
              return JsonResponse("Category does not exist", HttpStatusCode.OK);
            }

            // A category referenced by any report through ReportingCategory cannot be deleted, and
            // the caller gets status 400.
            var depend = new ReportModel().GetList<ReportModel>(new Dictionary<string, object>() {
                { "ReportingCategory", id },
            }).Any();

            if (depend)
            {
              return JsonResponse("Existing reports depend on this category", HttpStatusCode.BadRequest);
            }

            reportCategory.Delete();

            return this.JsonResponse("Category deleted", HttpStatusCode.OK);
        }

        [Authorization]
        [HttpPost]
        [Route("Update")]
        public HttpResponseMessage Update(ReportingCategory reportingCategory)
        {
            if (reportingCategory == null)
            {
                throw new ArgumentNullException("reportingCategory");
            }

            // The check uses the ID taken from the posted body.
            reportService.CheckCategoryPermitted(reportingCategory.ID);

            reportingCategory.Save(false);


            return this.JsonResponse(reportingCategory.ID, HttpStatusCode.OK);
        }
    }
}
