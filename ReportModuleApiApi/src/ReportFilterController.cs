/*
 * Exposes HTTP endpoints that list, read, delete, update and bulk-save report filters, and create
 * a special DB-login filter, each filter tied to a datasource by its Datasource field. Each action
 * loads the relevant Datasource and passes it to ReportService.CheckHasPermittedCategory before it
 * touches filter data. When a posted filter may overwrite a stored one, both the posted datasource
 * and the stored datasource are checked. Update and CreateDbLoginFilter also manage the
 * ReportLookup row that a filter's Lookup field points at.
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
    [RoutePrefix("api/reportfilter")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ReportFilterController : BaseApiController
    {
        /// <summary>
        /// Created in the constructor for each controller instance and used here only for
        /// permission checks.
        /// </summary>
        private readonly ReportService reportService;
        public ReportFilterController()
        {
            reportService = new ReportService();
        }

        [Authorization]
        [HttpGet]
        [Route("GetAll")]
        public HttpResponseMessage GetAll(long datasourceId)
        {
            // The datasource is loaded first so the permission check runs before any filter is
            // read.
            var datasource = new Datasource().LoadById<Datasource>(datasourceId);

            reportService.CheckHasPermittedCategory(datasource);

            // Filters are matched on the Datasource column; when none match, the empty list is
            // returned as it is.
            var reportFilters = new ReportFilter().GetList<ReportFilter>(new Dictionary<string, object>() {
                { "Datasource", datasourceId }
            });

            return this.JsonResponse(reportFilters, HttpStatusCode.OK);
        }

        [Authorization]
        [HttpGet]
        [Route("Get")]
        public HttpResponseMessage Get(long id)
        {
            // The lookup by ID goes through GetList and FirstOrDefault, so a missing row gives
            // null, which is handled just below.
            var reportFilter = new ReportFilter().GetList<ReportFilter>(new Dictionary<string, object>() {
                { "ID", id }
            }).FirstOrDefault();

            if (reportFilter == null)
            {
              // A missing filter still answers with status 200 and only a message string, so
              // clients must inspect the body to tell it apart.
              return JsonResponse("Filter does not exist", HttpStatusCode.OK);
            }

            // Permission comes from the filter's own datasource, so the check can only run after
            // the filter has been loaded.
            var datasource = new Datasource().LoadById<Datasource>(reportFilter.Datasource);

            reportService.CheckHasPermittedCategory(datasource);

            return this.JsonResponse(reportFilter, HttpStatusCode.OK);
        }

        [Authorization]
        [HttpGet]
        [Route("Delete")]
        public HttpResponseMessage Delete(long id)
        {
            var reportFilter = new ReportFilter().GetList<ReportFilter>(new Dictionary<string, object>() {
                { "ID", id }
            }).FirstOrDefault();

            if (reportFilter == null)
            {
              return JsonResponse("Filter does not exist", HttpStatusCode.OK);
            }

            var datasource = new Datasource().LoadById<Datasource>(reportFilter.Datasource);

            reportService.CheckHasPermittedCategory(datasource);

            // The row is deleted only after the permission check has returned.
            reportFilter.Delete();

            return this.JsonResponse("Filter deleted", HttpStatusCode.OK);
        }

        [Authorization]
        [HttpPost]
        [Route("Update")]
        public HttpResponseMessage Update(ReportFilter reportFilter)
        {
            if (reportFilter == null)
            {
                throw new ArgumentNullException("reportFilter");
            }

            // The datasource named in the posted body is checked first.
            var datasource = new Datasource().LoadById<Datasource>(reportFilter.Datasource);

            reportService.CheckHasPermittedCategory(datasource);

            // The stored copy is fetched by the posted ID; for a new filter no row matches, and
            // only the posted datasource is checked.
            var storedFilter = new ReportFilter().GetList<ReportFilter>(new Dictionary<string, object>() {
                { "ID", reportFilter.ID }
            }).FirstOrDefault();

            if (storedFilter != null)
            {
              // Checking the stored datasource as well means that changing Datasource in the body
              // still requires permission on the filter's current datasource.
              reportService.CheckHasPermittedCategory(new Datasource().LoadById<Datasource>(storedFilter.Datasource));
            }

            // Delete lookup if axists and not needed
            try
            {
              // The old lookup row is removed when the filter now points at a different lookup, or
              // when its type is no longer Lookup or MultiLookup; for example, stored Lookup 7 and
              // posted Lookup 7 with type Text deletes lookup 7. Any failure here, including a
              // null storedFilter for a new filter, is swallowed so the save still happens.
              if (storedFilter.Lookup > 0)
              {
                if (storedFilter.Lookup != reportFilter.Lookup || (reportFilter.Type != ReportContracts.Enums.ReportParameterTypes.Lookup && reportFilter.Type != ReportContracts.Enums.ReportParameterTypes.MultiLookup))
                {
                  new ReportLookup().LoadById<ReportLookup>(storedFilter.Lookup).Delete();
                }
              }
            } catch {}

            try
            {
              // A non-lookup type keeps no lookup reference, so a filter posted with type Text and
              // Lookup 7 is saved with Lookup 0.
              if (reportFilter.Lookup > 0 && reportFilter.Type != ReportContracts.Enums.ReportParameterTypes.Lookup && reportFilter.Type != ReportContracts.Enums.ReportParameterTypes.MultiLookup)
              {
                reportFilter.Lookup = 0;
              }
            } catch {}

            reportFilter.Save(false);


            // The ID is read after Save, so the client receives the key of the saved row.
            return this.JsonResponse(reportFilter.ID, HttpStatusCode.OK);
        }

        [Authorization]
        [HttpPost]
        [Route("SaveParameters")]
        public HttpResponseMessage SaveParameters(List<ReportFilter> reportFilters)
        {
            if (reportFilters == null)
            {
                throw new ArgumentNullException("reportFilters");
            }

            // Each filter is checked and saved in turn, so if a check throws partway through,
            // filters earlier in the list stay saved. Unlike Update, no lookup cleanup or reset is
            // done here.
            foreach (var filter in reportFilters)
            {
              var datasource = new Datasource().LoadById<Datasource>(filter.Datasource);

              reportService.CheckHasPermittedCategory(datasource);

              var storedFilter = new ReportFilter().GetList<ReportFilter>(new Dictionary<string, object>() {
                  { "ID", filter.ID }
              }).FirstOrDefault();

              if (storedFilter != null)
              {
                reportService.CheckHasPermittedCategory(new Datasource().LoadById<Datasource>(storedFilter.Datasource));
              }

              filter.Save(false);
            }

            return this.JsonResponse("Parameters saved.", HttpStatusCode.OK);
        }

        [Authorization]
        [HttpGet]
        [Route("CreateDbLoginFilter")]
        public HttpResponseMessage CreateDbLoginFilter(long datasourceId)
        {
          var datasource = new Datasource().LoadById<Datasource>(datasourceId);

          reportService.CheckHasPermittedCategory(datasource);

          // Check if already exists
          var existing = new ReportFilter().GetList<ReportFilter>(new Dictionary<string, object>() {
              { "FieldName", "##DbLogin##" },
              { "Datasource", datasourceId }
          }).FirstOrDefault();

          // Only one filter with the reserved FieldName ##DbLogin## is allowed per datasource; a
          // second request gets status 400.
          if (existing != null)
          {
            return this.JsonResponse("DBLogin filter already exists.", HttpStatusCode.BadRequest);
          }

          // The lookup takes its options from the table of the datareader login named
          // DefaultReportModuleUser.
          var defaultUser = new Lordenix.Report.DatareaderLogins().GetList<Lordenix.Report.DatareaderLogins>(new Dictionary<string, object>() {
              { "Name", "DefaultReportModuleUser" },
          }).FirstOrDefault();

          // The lookup shows the name, databaseName and serverName columns, displays name, submits
          // id and allows multiple selection.
          ReportLookup lookup = new ReportLookup() {
                                  DbLogin = defaultUser.ID,
                                  DisplayColumns = "name,databaseName,serverName",
                                  DisplayMember = "name",
                                  MultiSelect = true,
                                  ValueMember = "id",
                                  Query = "SELECT * FROM " + defaultUser.TableName
                              };
          // The lookup is saved before the filter so that its ID exists to be stored in the
          // filter's Lookup field.
          lookup.Save(false);


          // The type is MultiLookup, which matches the lookup's MultiSelect, so a later Update
          // with this type keeps the lookup row.
          ReportFilter filter = new ReportFilter() {
                                  Caption = "DB Login",
                                  Datasource = datasourceId,
                                  FieldName = "##DbLogin##",
                                  Lookup = lookup.ID,
                                  Type = ReportContracts.Enums.ReportParameterTypes.MultiLookup,
                              };
          filter.Save(false);

          return this.JsonResponse(filter, HttpStatusCode.OK);
        }
    }
}
