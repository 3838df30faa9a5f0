/*
 * Accepts a raw exception string posted in the request body and passes it to ExceptionLogService
 * for saving, returning the service's string Data on success.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.UI;
using ElriDex.Models;
using ElriDex.Models.Exceptions;
using Lordenix.Helpers.Extentions;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.AssetVerification;
using BudgetModule.BLL.Services;
using BudgetModule.BLL.Services.AssetVerification;

namespace BudgetModule.Controllers.AssetVerification
{
    [RoutePrefix("api/ExceptionLog")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class ExceptionLogController : BaseApiController
    {
      
        #region PROXIED METHODS
        [HttpPost]
        [Route("SaveExceptions")]
        [Authorization("a2eac809-e706-4914-b704-97db6ee78357")]
        [ModuleLicense("AV")]
        public HttpResponseMessage SaveExceptions([FromBody]string exceptionString)
        {
            // The body binds to a single string, so the client posts a JSON string value rather
            // than an object; a failed save rethrows the service's stored exception.
            ActionResult<string> result = new  ExceptionLogService().SaveExceptionLog(exceptionString);
            if (result)
            {
                return this.JsonResponse(result.Data, System.Net.HttpStatusCode.OK);
            }
            throw result.Exception;
        }

        #endregion

    }
}
