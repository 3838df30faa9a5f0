/*
 * Reports which optional submodules are switched on. It reads four app settings and returns them
 * as a SubmodulesEnabled object in JSON with status 200.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using TorviVan.Controllers;
using BudgetModule.BLL.Models;
using TorviVan.Helpers;
using ElriDex.UserModule.Authentication;

namespace BudgetModule.Controllers
{
    [RoutePrefix("api/SubmodulesEnabled")]
    [EnableCors("*", "*", "*")]
    public class SubmodulesEnabledController : BaseApiController
    {
        [Authentication]
        [ExcludeFromCodeCoverage]
        [HttpGet]
        public HttpResponseMessage Get()
        {
            // Each flag is true only when the setting equals the exact lowercase string "true".
            // The comparison is case-sensitive, so "True", "1" or any other value gives false.
            var status = new SubmodulesEnabled
            {
                PMS = WebConfigHelper.GetAppSetting("PmsEnabled") == "true",
                ContractRetention = WebConfigHelper.GetAppSetting("ContractRetentionEnabled") == "true",
                Arrears = WebConfigHelper.GetAppSetting("ArrearsEnabled") == "true",
                AssetVerification = WebConfigHelper.GetAppSetting("AssetVerificationEnabled") == "true"
            };

            return this.JsonResponse(status, HttpStatusCode.OK);
        }
    }
}
