/*
 * Resolves the system variables of one parameter type to concrete values for a given datareader
 * login. It first confirms object permission on the login through the MEF-imported
 * IPermissionService. It then loads each ReportSystemVariable of that type, runs its SQLExpression
 * against the login through ReportService.RunQuery, and formats the first cell of the result into
 * ResolvedValue according to the type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

using ElriDex.UserModule.Services;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using TorviVan.Attributes;
using TorviVan.Controllers;

using ReportContracts.Enums;
using ReportContracts.Models;
using ReportModule.BLL.Services;

namespace ReportModuleApi.Api
{
    [RoutePrefix("api/systemvariable")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class SystemVariableController : BaseApiController
    {
        [Import(typeof(IPermissionService))]
        public IPermissionService permissionService;

        private readonly ReportService reportService;
        public SystemVariableController()
        {
            reportService = new ReportService();

            CompositionHelper.MefCompose(this);
        }

        [Authorization]
        [HttpGet]
        [Route("GetByType")]
        public HttpResponseMessage GetByType(long type, long dbLoginId)
        {
            var dbLogin = new Lordenix.Report.DatareaderLogins().LoadById<Lordenix.Report.DatareaderLogins>(dbLoginId);

            // A refusal throws instead of returning an error response, so it reaches the client
            // through the framework's exception handling.
            if (!permissionService.HasObjectPermission(dbLogin))
            {
              throw new InvalidOperationException(string.Format("No permission for datareader login ({0}).", dbLoginId));
            }

            // Variables are matched on the numeric type passed in, which is also cast to
            // ReportParameterTypes below.
            var systemVariables = new ReportSystemVariable().GetList<ReportSystemVariable>(new Dictionary<string, object>() {
              { "Type", type },
          });

            var rs = new ReportService();
            // If db connection, run sql and assign value
            foreach (var variable in systemVariables)
            {
                // Each expression is prefixed with SELECT and run as its own query, and only the
                // first row and first column of the result is used.
                var values = rs.RunQuery("SELECT " + variable.SQLExpression, dbLoginId).Data;

                switch ((ReportParameterTypes)type)
                {
                    case ReportParameterTypes.Date:
                        // The cell must hold a DateTime, or the cast throws; the value is written
                        // with millisecond precision in the yyyy-MM-ddTHH:mm:ss.fff pattern.
                        var val = (DateTime)values.Rows[0][0];
                        variable.ResolvedValue = val.ToString("yyyy-MM-ddTHH:mm:ss.fff");
                        break;
                    case ReportParameterTypes.Text:
                        // Text values are wrapped in single quotes, so a cell holding abc becomes
                        // 'abc'.
                        variable.ResolvedValue = "'" + Convert.ToString(values.Rows[0][0]) + "'";
                        break;
                    default:
                        // All other types use the plain string form of the cell.
                        variable.ResolvedValue = Convert.ToString(values.Rows[0][0]);
                        break;
                }
            }

            return this.JsonResponse(systemVariables, HttpStatusCode.OK);
        }
    }
}
