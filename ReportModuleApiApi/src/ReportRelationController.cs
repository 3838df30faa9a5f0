/*
 * Serves the api/reportrelation endpoints that list, fetch, delete and save report relations, each
 * belonging to one datasource. Every action checks the owning datasource with
 * reportService.CheckHasPermittedCategory before returning or changing data. Single relations are
 * found through GetList with an ID filter and FirstOrDefault rather than LoadById.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using ReportContracts.Models;
using ReportModule.BLL.Services;
using TorviVan.Attributes;
using TorviVan.Controllers;
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Extentions;

namespace ReportModuleApi.Api
{
    [RoutePrefix("api/reportrelation")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ReportRelationController : BaseApiController
    {
        /// <summary>
        /// Used here only for the category permission checks.
        /// </summary>
        private readonly ReportService reportService;

        public ReportRelationController()
        {
            reportService = new ReportService();
        }

        [Authorization]
        [HttpGet]
        [Route("GetAll")]
        public HttpResponseMessage GetAll(long datasourceId)
        {
            Datasource datasource = new Datasource().LoadById(datasourceId);
            // The check runs before the list is fetched; its result is not used, so it can stop
            // the request only by throwing.
            reportService.CheckHasPermittedCategory(datasource);

            var result = new ReportRelation()
                .GetList<ReportRelation>(new Dictionary<string, object> {{"Datasource", datasourceId}});

            return JsonResponse(result);
        }

        [Authorization]
        [HttpGet]
        [Route("Get")]
        public HttpResponseMessage Get(long id)
        {
            // An unknown id yields null from FirstOrDefault, which leads to the message below.
            var reportRelation = new ReportRelation().GetList<ReportRelation>(new Dictionary<string, object> {{"ID", id}}).FirstOrDefault();
            if (reportRelation == null)
            {
                // Returned as a message body instead of an error, so clients must tell it apart
                // from a relation object.
                return JsonResponse("Relation does not exist");
            }

            Datasource datasource = new Datasource().LoadById(reportRelation.Datasource);
            reportService.CheckHasPermittedCategory(datasource);

            return JsonResponse(reportRelation);
        }

        [Authorization]
        [HttpGet]
        [Route("Delete")]
        public HttpResponseMessage Delete(long id)
        {
            var reportRelation = new ReportRelation().GetList<ReportRelation>(new Dictionary<string, object> {{"ID", id}}).FirstOrDefault();
            if (reportRelation == null)
            {
                return JsonResponse("Relation does not exist");
            }

            Datasource datasource = new Datasource().LoadById(reportRelation.Datasource);
            // Checked before Delete so a relation in a datasource the caller may not use is left
            // in place.
            reportService.CheckHasPermittedCategory(datasource);

            reportRelation.Delete();

            return JsonResponse("Relation deleted");
        }

        [Authorization]
        [HttpPost]
        [Route("Update")]
        public HttpResponseMessage Update(ReportRelation reportRelation)
        {
            if (reportRelation == null)
            {
                throw new ArgumentNullException(nameof(reportRelation));
            }

            // The posted datasource and, for an existing record, the stored one are both checked,
            // so a relation cannot be moved into or out of a datasource the caller may not use.
            Datasource datasource = new Datasource().LoadById(reportRelation.Datasource);
            reportService.CheckHasPermittedCategory(datasource);
            
            if (reportRelation.ID > 0)
            {
                var storedRelation = new ReportRelation().GetList<ReportRelation>(new Dictionary<string, object> {{"ID", reportRelation.ID}}).FirstOrDefault();
                if (storedRelation != null)
                {
                    Datasource storedDatasource = new Datasource().LoadById(storedRelation.Datasource);
                    reportService.CheckHasPermittedCategory(storedDatasource);
                }
            }

            // Returns the ID as it stands after Save, which the client uses to refer to the record
            // afterwards.
            reportRelation.Save(false);

            return JsonResponse(reportRelation.ID);
        }
    }
}
