/*
 * Serves dashboard endpoints: registering SQL queries, listing stored dashboard data sources,
 * storing per-category home dashboards, moving dashboards between reporting categories, and
 * listing dashboards alongside finished reports. Category permissions go through the shared
 * ReportService, either as a hard check on one category or as a filter over lists. Home dashboards
 * live in one JSON object in ReportSettings.HomeDashboard that maps a category ID to a dashboard
 * tag. Key 0 is used when no category is given, and SetHomeDashboard and GetHomeDashboard read and
 * write that same map.
 */
using System.Linq;
using System.Net;
using System.Linq.Expressions;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using TorviVan.Controllers;
using DevExpress.DashboardWeb;
using DevExpress.DataAccess.Sql;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;
using System.Text;
using TorviVan.Attributes;
using ReportModule.BLL.Services;
using ReportContracts.Exceptions;
using Lordenix.Report;
using Lordenix.Helpers.Extentions;
using System.Web;
using ReportContracts.Helpers;
using ReportContracts.Models;
using DataTable = System.Data.DataTable;

namespace ReportModuleApi.Api { [RoutePrefix("api/reportdashboard")] [EnableCors("*", "*", "*")]
    public class ReportDashboardController : BaseApiController { private readonly ReportService reportService;
        public ReportDashboardController() { reportService = new ReportService();
        }

        /// <summary>
        /// Only AggregateException is caught. Its message and those of every nested InnerException
        /// are joined with spaces into a plain-text 400 response; for example, outer "A" with inner
        /// "B" gives "A B". Other exceptions propagate. The query name and text come from the body,
        /// and the login ID comes from the query string.
        /// </summary>
        [Authorization] [HttpPost] [Route("AddQuery")] public HttpResponseMessage AddQuery([FromBody]ReportQuery reportQuery, long dbLoginId) { try { ReportContracts.Helpers.MvcHelpers.AddQuery(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher(), reportQuery.QueryTableName, reportQuery.Query, dbLoginId); } catch (AggregateException ak) { var statusResponse = new HttpResponseMessage(System.Net.HttpStatusCode.BadRequest); Exception exc = ak; var sb = new StringBuilder(ak.Message); while (exc.InnerException != null) { exc = exc.InnerException; sb.Append(" "); sb.Append(exc.Message); }

                    statusResponse.Content = new StringContent(sb.ToString()); return statusResponse; } return JsonResponse("Successfully added query.", System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// Same registration as AddQuery, but the name and SQL come from the query string and no
        /// exception is translated, so failures propagate unchanged.
        /// </summary>
        [Authorization] [HttpGet] [Route("AddStringQuery")] public HttpResponseMessage AddStringQuery(string queryName, string query, long dbLoginId) { MvcHelpers.AddQuery(Core, queryName, query, dbLoginId); return JsonResponse("Successfully added query.", System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// Each stored data source is loaded into a SqlDataSource from its XML just to read its
        /// Name. The result is a list of KEY/Value pairs of ID and name.
        /// </summary>
        [Authorization] [HttpGet] [Route("GetDataSources")] public HttpResponseMessage GetDataSources() { var dashboardData = DashboardConfigurator.Default.DataSourceStorage; var items = dashboardData.GetDataSourcesID().Select(id => { var sqlDS = new SqlDataSource(); sqlDS.LoadFromXml(dashboardData.GetDataSource(id).Root); return (new { KEY = id, Value = sqlDS.Name }); }).ToList<object>(); return JsonResponse(items, System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// The default -1 means no category was passed. It skips the permission check and maps to
        /// key 0, so a call without a category sets the entry for key 0. A null setting starts an
        /// empty map, and an existing entry for the category is overwritten.
        /// </summary>
        [Authorization] [HttpGet] [Route("SetHomeDashboard")] public HttpResponseMessage SetHomeDashboard(string dashboardtag, long category = -1) { if (category != -1) { reportService.CheckCategoryPermitted(category); } else { category = 0; } var settings = new ReportSettings(); settings.Load(); var homeDashboardDic = settings.HomeDashboard != null ? JsonConvert.DeserializeObject<Dictionary<long, string>>(settings.HomeDashboard) : new Dictionary<long, string>(); string catDash; if (homeDashboardDic.TryGetValue(category, out catDash)) { homeDashboardDic[category] = dashboardtag; } else { homeDashboardDic.Add(category, dashboardtag); }

            // The whole map is serialised back, so entries for other categories are preserved.
            settings.HomeDashboard = JsonConvert.SerializeObject(homeDashboardDic); settings.Save(); return JsonResponse("Home dashboard successfully set.", System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// The category may be a numeric ID or a name matched case-insensitively. Null becomes "0",
        /// which parses and is looked up as ID 0. The dashboard is found by exact Name, taking the
        /// first match.
        /// </summary>
        [Authorization] [HttpGet] [Route("SetDashboardCategory")] public HttpResponseMessage SetDashboardCategory(string dashboard, string category = null) { category = category ?? "0";

            ReportingCategory reportingCategory; int catnum; if (int.TryParse(category, out catnum)) { reportingCategory = new ReportingCategory().LoadById(catnum); }
            else { reportingCategory = new ReportingCategory().GetList<ReportingCategory>().FirstOrDefault(c => c.Name.ToLower() == category.ToLower()); } if (reportingCategory == null) { throw new RecordNotFoundException("Category does not exist."); }

            reportService.CheckCategoryPermitted(reportingCategory.ID); var reportDashboard = new ReportDashboard().GetList<ReportDashboard>(new Dictionary<string, object> { { "Name", dashboard } }).FirstOrDefault(); if (reportDashboard == null) { throw new RecordNotFoundException("Dashboard does not exist."); }

            // The stored dashboard's current category is checked before reassignment, so a
            // dashboard cannot be pulled out of a category the caller lacks.
            reportService.CheckHasPermittedCategory(reportDashboard); reportDashboard.ReportingCategory = reportingCategory.ID; reportDashboard.Save(); return JsonResponse("Category successfully set.", System.Net.HttpStatusCode.OK);
        }

        [Authorization] [HttpGet] [Route("GetHomeDashboard")] public HttpResponseMessage GetHomeDashboard(long category = 0) {
            // Unlike SetHomeDashboard, the default 0 is still permission-checked. A category with
            // no entry returns null through TryGetValue's out parameter.
            reportService.CheckCategoryPermitted(category); var settings = new ReportSettings(); settings.Load(); var homeDashboardDic = settings.HomeDashboard != null ? JsonConvert.DeserializeObject<Dictionary<long, string>>(settings.HomeDashboard) : new Dictionary<long, string>(); string catDash; homeDashboardDic.TryGetValue(category, out catDash); return JsonResponse(catDash, System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// Without a category, dashboards and finished reports are filtered to the caller's
        /// permitted categories. With one, that category is checked once and all its items are
        /// returned. Dashboards are keyed by Name and come first; reports are keyed by ID, with
        /// ReportType converted to a string.
        /// </summary>
        [Authorization] [HttpGet] [Route("GetDisplayReports")] public HttpResponseMessage GetDisplayReports(
            long? category = null,
            bool includeReports = true) {
            IEnumerable<ReportDashboard> dashboards; if (category == null) { dashboards = reportService.FilterByPermittedCategories(new ReportDashboard().GetList<ReportDashboard>()); }
            else { reportService.CheckCategoryPermitted(category.Value); dashboards = new ReportDashboard().GetList<ReportDashboard>(new Dictionary<string, object> { { "ReportingCategory", category.Value } }); }

            var homelist = dashboards.Select(r => new { KEY = r.Name, Value = r, ReportType = "Dashboard", Name = r.Name }).Cast<object>(); if (includeReports) { IEnumerable<ReportModel> reports; if (category == null) { reports = reportService.FilterByPermittedCategories(new ReportModel().GetList<ReportModel>(new Dictionary<string, object> { { "Unfinished", false } })); }
                else { reports = new ReportModel().GetList<ReportModel>(new Dictionary<string, object> { { "Unfinished", false }, { "ReportingCategory", category.Value } }); }

                var repolist = reports.Select(r => new { KEY = r.ID, Value = r, ReportType = Convert.ToString(r.ReportType), Name = r.Name }).Cast<object>(); homelist = homelist.Concat(repolist); } return JsonResponse(homelist.ToList(), System.Net.HttpStatusCode.OK);
        }

        /// <summary>
        /// Returns every permitted dashboard and finished report across all categories, using
        /// GetDisplayReports' defaults.
        /// </summary>
        [Authorization] [HttpGet] [Route("GetDashboardsAndReports")] public HttpResponseMessage GetDashboardsAndReports() { return GetDisplayReports(); } } }
