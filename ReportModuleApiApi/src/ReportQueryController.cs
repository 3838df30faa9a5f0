/*
 * Serves the api/reportquery endpoints that list, fetch, save, delete and run the stored report
 * queries of a datasource, and list datareader logins. Most actions first load the owning
 * Datasource and pass it to reportService.CheckHasPermittedCategory; RunQuery and GetDbLogins use
 * the MEF-imported permissionService instead. Each datasource's queries carry a MainQuery flag: a
 * new query gets it when the datasource has none yet, deleting the main query hands it to the
 * first remaining one, and SetMainQuery moves it explicitly. The run endpoints turn caught errors
 * into a 400 response holding the message and write that message to the core log.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web.Http;
using System.Web.Http.Cors;
using Lordenix;
using ElriDex.UserModule.Services;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using Lordenix.Report;
using TorviVan.Attributes;
using TorviVan.Controllers;
using ReportContracts.Enums;
using ReportContracts.Models;
using ReportModule.BLL.Services;
using ReportModuleApi.Models;

namespace ReportModuleApi.Api
{
    [RoutePrefix("api/reportquery")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ReportQueryController : BaseApiController
    {
        /// <summary>
        /// Filled by the MefCompose call in the constructor rather than by assignment, so RunQuery
        /// and GetDbLogins rely on that composition having found an IPermissionService export.
        /// </summary>
        [Import(typeof(IPermissionService))]
        public IPermissionService permissionService;

        private readonly ReportService reportService;

        public ReportQueryController()
        {
            reportService = new ReportService();

            // Runs after reportService is set, and only fills members marked with Import on this
            // instance.
            Lordenix.Helpers.CompositionHelper.MefCompose(new[] { this });
        }

        [Authorization]
        [HttpGet]
        [Route("GetAll")]
        public HttpResponseMessage GetAll(long datasourceId)
        {
            Datasource datasource = new Datasource().LoadById(datasourceId);
            // The check's result is not used, so it can stop the request only by throwing, and it
            // does so before any query is read.
            reportService.CheckHasPermittedCategory(datasource);

            var result = new ReportQuery()
                .GetList(new Dictionary<string, object> { { "Datasource", datasourceId } });

            return JsonResponse(result);
        }

        [Authorization]
        [HttpGet]
        [Route("Get")]
        public HttpResponseMessage Get(long id)
        {
            var reportQuery = new ReportQuery().LoadById(id);
            if (reportQuery == null)
            {
                // A missing id returns a message body instead of throwing, so callers must tell
                // this string apart from a query object.
                return JsonResponse("Query does not exist");
            }

            Datasource datasource = new Datasource().LoadById(reportQuery.Datasource);
            reportService.CheckHasPermittedCategory(datasource);

            return JsonResponse(reportQuery);
        }

        [Authorization]
        [HttpGet]
        [Route("Delete")]
        public HttpResponseMessage Delete(long id)
        {
            var reportQuery = new ReportQuery().LoadById(id);
            if (reportQuery == null)
            {
                return JsonResponse("Query does not exist");
            }

            Datasource datasource = new Datasource().LoadById(reportQuery.Datasource);
            reportService.CheckHasPermittedCategory(datasource);

            // Read before Delete so the flag can still be handed on once the record is gone.
            var wasMainQuery = reportQuery.MainQuery;

            reportQuery.Delete();

            if (wasMainQuery)
            {
                // The deleted query is no longer listed, so the flag goes to whichever remaining
                // query the list returns first; with none left, the datasource has no main query.
                var firstQuery = new ReportQuery()
                    .GetList<ReportQuery>(new Dictionary<string, object> { { "Datasource", reportQuery.Datasource } })
                    .FirstOrDefault();
                if (firstQuery != null)
                {
                    firstQuery.MainQuery = true;
                    firstQuery.Save(false);
                }
            }

            return JsonResponse("Query deleted");
        }

        [Authorization]
        [HttpPost]
        [Route("Update")]
        public HttpResponseMessage Update(ReportQuery reportQuery)
        {
            if (reportQuery == null)
            {
                throw new ArgumentNullException(nameof(reportQuery));
            }

            // Both the posted datasource and the stored query's current datasource are checked, so
            // a query can be moved neither into nor out of a datasource the caller may not use.
            Datasource datasource = new Datasource().LoadById(reportQuery.Datasource);
            reportService.CheckHasPermittedCategory(datasource);

            if (reportQuery.ID > 0)
            {
                var storedQuery = new ReportQuery().LoadById(reportQuery.ID);
                if (storedQuery != null)
                {
                    Datasource storedDatasource = new Datasource().LoadById(storedQuery.Datasource);
                    reportService.CheckHasPermittedCategory(storedDatasource);
                }
            }

            // Only new records (ID of zero or less) are considered; for example, the first query
            // saved for datasource 7 becomes main, while a second one keeps the MainQuery value it
            // was posted with.
            if (reportQuery.ID <= 0)
            {
                var existing = new ReportQuery()
                    .GetList(new Dictionary<string, object> { { "Datasource", reportQuery.Datasource } })
                    .Any();
                if (!existing)
                {
                    reportQuery.MainQuery = true;
                }
            }

            reportQuery.Save(false);

            // Returns the ID as it stands after Save, which is what the client uses for later
            // calls.
            return JsonResponse(reportQuery.ID);
        }

        [Authorization]
        [HttpPost]
        [Route("UpdateWithFilters")]
        public HttpResponseMessage UpdateWithFilters(ReportQuery reportQuery)
        {
            if (reportQuery == null)
            {
                throw new ArgumentNullException(nameof(reportQuery));
            }

            Datasource datasource = new Datasource().LoadById(reportQuery.Datasource);
            reportService.CheckHasPermittedCategory(datasource);

            // The posted query replaces every existing query of the datasource, so it is always
            // made main.
            reportQuery.MainQuery = true;

            foreach (var query in new ReportQuery().GetList<ReportQuery>(
                new Dictionary<string, object> { { "Datasource", reportQuery.Datasource } }))
            {
                query.Delete();
            }

            // Zeroing the ID makes Save treat the query as a new record, since the stored record
            // with that ID was just deleted in the loop above.
            reportQuery.ID = 0;
            reportQuery.Save(false);

            // Placeholders are words wrapped in double hashes; for "WHERE d > ##StartDate##" the
            // match is "##StartDate##" and a new filter gets FieldName "##StartDate##" and Caption
            // "StartDate", the four hash characters stripped by Substring(2, length - 4).
            var regex = new Regex("##\\w*##");
            var matches = regex.Matches(reportQuery.Query);
            var filters = new ReportFilter().GetList<ReportFilter>(
                new Dictionary<string, object> { { "Datasource", reportQuery.Datasource } }
            );

            // Tracks token text already seen so a placeholder used twice in the query is handled
            // once and does not create a duplicate filter.
            var handledMatches = new List<Match>();
            for (var i = 0; i < matches.Count; i++)
            {
                var match = matches[i];
                if (!handledMatches.Any(handledMatch => handledMatch.Value == match.Value))
                {
                    var matchedFilter = filters.FirstOrDefault(f => f.FieldName == match.Value);
                    if (matchedFilter != null)
                    {
                        // Removing a matched filter from the local list keeps it stored; whatever
                        // is still in the list afterwards has no placeholder in the new query
                        // text.
                        filters.Remove(matchedFilter);
                    }
                    else
                    {
                        var newFilter = new ReportFilter
                        {
                            FieldName = match.Value,
                            Caption = match.Value.Substring(2, match.Value.Length - 4),
                            Datasource = reportQuery.Datasource,
                            Type = ReportParameterTypes.Text
                        };

                        newFilter.Save(false);
                    }
                }

                handledMatches.Add(match);
            }

            // Deletes filters whose placeholder no longer appears, keeping the datasource's
            // filters in step with the query text.
            foreach (var filter in filters)
            {
                filter.Delete();
            }

            return JsonResponse(reportQuery.ID);
        }

        [Authorization]
        [HttpPost]
        [Route("RunMainQueryWithParameters")]
        public HttpResponseMessage RunMainQueryWithParameters(ReportParameterModel reportParameterModel)
        {
            // Runs outside the try block, so a failed permission check is not turned into a 400
            // response.
            reportService.CheckPermittedCategories(reportParameterModel);

            try
            {
                // This local instance hides the field of the same name for the rest of the try
                // block.
                var reportService = new ReportService();
                var queryResult =
                    reportService.GetRootTableFromRunningMainQuery(
                        reportParameterModel.DatasourceId, reportParameterModel.GetParameters());

                return JsonResponse(queryResult);
            }
            catch (Exception ex)
            {
                var response = new HttpResponseMessage(HttpStatusCode.BadRequest);
                response.Content = new StringContent(ex.Message);

                var log = ModelCoreProviderHelper.CoreFetcher().LogManager;
                log.Write(ex.Message, "");

                return response;
            }
        }

        [Authorization]
        [HttpPost]
        [Route("RunQuery")]
        public HttpResponseMessage RunQuery([FromBody]QueryExecutionModel queryExecutionModel)
        {
            // An empty query text is rejected before a login or database is touched.
            if (string.IsNullOrEmpty(queryExecutionModel.Query))
            {
                throw new ArgumentNullException(nameof(queryExecutionModel.Query));
            }

            var connectionInfo = new DatareaderLogins().LoadById(queryExecutionModel.DbLoginId);
            // Permission is checked against the datareader login object that the query will run
            // under.
            if (!permissionService.HasObjectPermission(connectionInfo))
            {
                throw new InvalidOperationException($"No permission for datareader login ({queryExecutionModel.DbLoginId}).");
            }

            try
            {
                // Stays null when no parameter model is posted; otherwise the datasource's
                // defaults are merged in through the ref argument, which may replace the
                // dictionary.
                Dictionary<string, object> parameters = null;
                if (queryExecutionModel.Parameters != null)
                {
                    parameters = queryExecutionModel.Parameters.GetParameters();
                    reportService.FillInDefaults(queryExecutionModel.Parameters.DatasourceId, ref parameters);
                }

                // Only the Data part of the run result is returned to the client.
                var result = reportService.RunQuery(queryExecutionModel.Query, queryExecutionModel.DbLoginId, parameters)
                    .Data;

                return JsonResponse(result);
            }
            catch (Lordenix.Data.Databases.LordenixDatabaseException ex)
            {
                var response = new HttpResponseMessage(HttpStatusCode.BadRequest);
                response.Content = new StringContent(ex.Message);

                var log = ModelCoreProviderHelper.CoreFetcher().LogManager;
                log.Write(ex.Message, "");

                return response;
            }
        }

        [Authorization]
        [HttpGet]
        [Route("GetDbLogins")]
        public HttpResponseMessage GetDbLogins()
        {
            var items = new DatareaderLogins().GetList<DatareaderLogins>();
            // Only logins the caller holds object permission for are returned.
            var permittedItems = permissionService.FilterByObjectPermissions(items);
            return JsonResponse(permittedItems);
        }

        [Authorization]
        [HttpGet]
        [Route("SetMainQuery")]
        public HttpResponseMessage SetMainQuery(long datasourceId, long reportQueryId)
        {
            Datasource datasource = new Datasource().LoadById(datasourceId);
            reportService.CheckHasPermittedCategory(datasource);

            var query = new ReportQuery();
            var related = query.GetList<ReportQuery>(new Dictionary<string, object> { { "Datasource", datasourceId } });

            // Every query of the datasource is saved with the flag set only when its ID matches;
            // for queries 3, 5 and 9 with reportQueryId 5, only 5 ends up main, and an ID not
            // among them leaves none main.
            foreach (var relation in related)
            {
                relation.MainQuery = relation.ID == reportQueryId;
                relation.Save(false);
            }

            return JsonResponse("Main query successfully set.");
        }

        [Authorization]
        [HttpGet]
        [Route("GetMainQuery")]
        public HttpResponseMessage GetMainQuery(long datasourceId)
        {
            Datasource datasource = new Datasource().LoadById(datasourceId);
            reportService.CheckHasPermittedCategory(datasource);

            var mainQuery = reportService.GetMainQueryByDatasourceId(datasourceId);
            if (mainQuery != null)
            {
                return JsonResponse(mainQuery);
            }

            // A missing main query is reported as 400 with a plain message rather than as an empty
            // JSON result.
            return new HttpResponseMessage(HttpStatusCode.BadRequest)
            {
                Content = new StringContent("Main query does not exist.")
            };
        }

        [Authorization]
        [HttpGet]
        [Route("RunMainQuery")]
        public HttpResponseMessage RunMainQuery(long datasourceId)
        {
            Datasource datasource = new Datasource().LoadById(datasourceId);
            reportService.CheckHasPermittedCategory(datasource);

            var mainQuery = reportService.GetMainQueryByDatasourceId(datasourceId);
            if (mainQuery != null)
            {
                // The main query is run on a fresh ReportService instance, not the field used for
                // the permission check.
                var reportSvc = new ReportService();
                try
                {
                    var queryResult = reportSvc.RunReportQuery(mainQuery);

                    return JsonResponse(queryResult);
                }
                catch (Lordenix.Data.Databases.LordenixDatabaseException ex)
                {
                    var response = new HttpResponseMessage(HttpStatusCode.BadRequest);
                    response.Content = new StringContent(ex.Message);

                    var log = ModelCoreProviderHelper.CoreFetcher().LogManager;
                    log.Write(ex.Message, "");

                    return response;
                }
            }

            return new HttpResponseMessage(HttpStatusCode.BadRequest)
            {
                Content = new StringContent("Main query does not exist.")
            };
        }
    }
}
