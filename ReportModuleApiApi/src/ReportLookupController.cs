using System.Web.Http;
using TorviVan.Attributes;
using TorviVan.Controllers;
using ReportContracts.Exceptions;
using ReportContracts.Models;
using ReportModule.BLL.Services;
using ReportModuleApi.Models;
using Lordenix.Helpers.Extentions;
using System;
using Lordenix.Data.Databases;
using Lordenix.Helpers;
using Lordenix.Report;
using System.Net.Http;

namespace ReportModuleApi.Api
{
    /// <summary>
    /// WebAPI controller for creating/updating report lookups.
    /// Lookups are parameter values with names that a person would understand.
    /// For example: Find customer -> Customer value = 1234
    /// </summary>
    [RoutePrefix("api/reportlookup")]
    [System.Web.Http.Cors.EnableCors("*", "*", "*")]
    public class ReportLookupController : BaseApiController
    {
        private readonly ReportService reportService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportLookupController"/> class
        /// </summary>
        public ReportLookupController()
        {
            this.reportService = new ReportService();
        }

        /// <summary>
        /// Extends a report lookup
        /// </summary>
        /// <param name="reportLookup">The report lookup.</param>
        /// <returns></returns>
        [AuthorizationAttribute]
        [HttpPost, Route("Update")]
        public HttpResponseMessage Update(ReportLookup reportLookup)
        {
            if (reportLookup == null)
            {
                throw new ArgumentNullException("reportLookup");
            }
            reportLookup.Save(false);
            return JsonResponse(reportLookup.ID);
        }

        /// <summary>
        /// Get report lookup
        /// The ReportLookup is an object that is part of the Parameter.
        /// The reason is that a Parameter can be of any datatype, and there could be an LookupSettings attached to it.
        /// </summary>
        /// <param name="lookupId">The lookup identifier.</param>
        /// <returns></returns>
        [AuthorizationAttribute]
        [HttpGet, Route("Get")]
        public HttpResponseMessage Get(long lookupId)
        {
            var reportLookup = new ReportLookup().LoadById<ReportLookup>(lookupId);

            if (reportLookup == null)
            {
                throw new RecordNotFoundException(string.Format("Lookup with ID {0} does not exist.", lookupId));
            }
            return JsonResponse(reportLookup);
        }

        /// <summary>
        /// Gets only the lookup settings
        /// </summary>
        /// <param name="id">The report lookup id.</param>
        /// <returns></returns>
        [AuthorizationAttribute]
        [HttpGet, Route("GetLookupSettings/{id:long}")]
        public HttpResponseMessage GetLookupSettings(long id)
        {
            ReportLookup reportLookup = new ReportLookup().LoadById<ReportLookup>(id);

            if (reportLookup == null)
            {
                return JsonResponse(null);
            }

            DatareaderLogins datareaderLogin = new DatareaderLogins();
            datareaderLogin.Load(reportLookup.DbLogin);
            LookupSettingsModel lookupSettings = new LookupSettingsModel();
            lookupSettings.DisplayColumns = reportLookup.DisplayColumns;
            lookupSettings.DisplayMember = reportLookup.DisplayMember;
            lookupSettings.ValueMember = reportLookup.ValueMember;
            lookupSettings.VisibleColumns = reportLookup.DisplayColumns;

            try
            {
                var reportService = new ReportService();
                lookupSettings.QueryResult = reportService.GetQueryResult(reportLookup.Query, datareaderLogin, null).Data;
            }
            catch (LordenixDatabaseException ex)
            {
                lookupSettings.ExceptionInfo = ex.Message;
                ModelCoreProviderHelper.CoreFetcher().LogManager.Write(ex.Message);
            }
            return JsonResponse(lookupSettings);
        }

    }
}
