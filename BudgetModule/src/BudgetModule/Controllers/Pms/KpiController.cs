/*
 * Serves KPIs under api/Kpi. Alongside the inherited CRUD actions, it offers a lookup of KPIs by
 * sdbip id and a check of whether a KPI may be added for a year. Each returns the service result
 * as JSON with status 200.
 */
using TorviVan.Controllers;
using System.Web.Http.Cors;
using System.Web.Http;
using BudgetModule.BLL.Models.PMS;
using TorviVan.Attributes;
using BudgetModule.BLL.Services.PMS;
using System.Diagnostics.CodeAnalysis;
using BudgetModule.BLL.Helpers;
using System.Net;
using ElriDex.Models.Exceptions;
using Lordenix.Helpers.Extentions;

namespace BudgetModule.Controllers.Pms
{
    [EnableCors("*", "*", "*")]
    [RoutePrefix("api/Kpi")]
    [ExcludeFromCodeCoverage]
    public class KpiController : ExtendedBaseApiController<KpiService, Kpi>
    {
        public override string GetAuthorizationKey => "53391d7b-9381-4928-98b6-ee82106441ad";
        public override string GetIdAuthorizationKey => "9f3f9e1a-bd88-48ac-bc0e-0b0adec3959c";
        public override string PostAuthorizationKey => "c886d9ed-8235-46d0-9372-3b29caa06c74";
        public override string PutAuthorizationKey => "c886d9ed-8235-46d0-9372-3b29caa06c74";
        public override string DeleteAuthorizationKey => "adfa1b17-e1b5-44af-9935-03cc965089b1";

        [HttpGet]
        [Authorization("9f3f9e1a-bd88-48ac-bc0e-0b0adec3959c")]
        [Route("GetBySdbip")]
        [ModuleLicense("PMS")]
        public System.Net.Http.HttpResponseMessage GetBySdbip(long id)
        {
            // The service result is serialized directly with no success test, unlike the
            // result-object pattern in the account link controller.
            var data = GetController().GetBySdbip(id);
            return JsonResponse(data, HttpStatusCode.OK);
        }

        [HttpGet]
        [Authorization("c886d9ed-8235-46d0-9372-3b29caa06c74")]
        [ModuleLicense("PMS")]
        [Route("CanAddKpi")]
        public System.Net.Http.HttpResponseMessage CanAddKpi(int yearId)
        {
            // yearId is an int here while the other ids in these controllers are long. CanAddKpi
            // is guarded by the write key, the same one as Post and Put.
            return JsonResponse(GetController().CanAddKpi(yearId), HttpStatusCode.OK);
        }
    }
}
