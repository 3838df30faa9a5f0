/*
 * Manages links between KPIs and accounts under api/KpiAccountLink. Besides the inherited CRUD
 * actions, it looks up links by sdbip id, lists the account ids linked to one KPI, and saves a
 * KPI's set of links from the request body. Each action asks the service from GetController() for
 * a result object. It then either returns that object's Data as JSON with status 200 or rethrows
 * the exception the result carries, leaving the error response to whatever handles exceptions.
 */
using TorviVan.Controllers;
using System.Web.Http.Cors;
using System.Web.Http;
using BudgetModule.BLL.Models.PMS;
using BudgetModule.BLL.Services.PMS;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using TorviVan.Attributes;
using ElriDex.Models.Exceptions;

namespace BudgetModule.Controllers.Pms
{
    [EnableCors("*", "*", "*")]
    [RoutePrefix("api/KpiAccountLink")]
    [ExcludeFromCodeCoverage]
    public class KpiAccountLinkController : ExtendedBaseApiController<KpiAccountLinkService, KpiAccountLink>
    {
        public override string GetAuthorizationKey => "6f7bda7f-d758-4962-8ee7-e612504f333f";
        public override string GetIdAuthorizationKey => "ebc3110f-0595-4855-8e04-5f2770e2352c";
        public override string PostAuthorizationKey => "6ecbd024-f53e-456e-9633-d17023d39803";
        public override string PutAuthorizationKey => "6ecbd024-f53e-456e-9633-d17023d39803";
        public override string DeleteAuthorizationKey => "805e1845-2408-4b52-9bd0-7a1f81fd7340";

        [HttpGet]
        [Authorization("ebc3110f-0595-4855-8e04-5f2770e2352c")]
        [Route("GetBySdbip")]
        [ModuleLicense("PMS")]
        public System.Net.Http.HttpResponseMessage GetBySdbip(long id)
        {
            var data = GetController().GetBySdbip(id);
            if (data)
                return JsonResponse(data.Data, HttpStatusCode.OK);

            // No else is needed here: the success branch has already returned, so reaching this
            // line means the result failed.
            throw data.Exception;
        }

        [HttpGet]
        [Authorization("6f7bda7f-d758-4962-8ee7-e612504f333f")]
        [Route("GetLinkedAccounts")]
        [ModuleLicense("PMS")]
        public System.Net.Http.HttpResponseMessage GetLinkedAccounts(long kpiId)
        {
            var data = GetController().GetLinkedAccountIds(kpiId);
            if (data)
                return JsonResponse(data.Data, HttpStatusCode.OK);

            throw data.Exception;
        }


        [HttpPost]
        [Authorization("6ecbd024-f53e-456e-9633-d17023d39803")]
        [Route("SaveAccountLinks")]
        [ModuleLicense("PMS")]
        public System.Net.Http.HttpResponseMessage SaveAccountLinks(long kpiId, [FromBody] System.Collections.Generic.IEnumerable<KpiAccountLink> accountLinks)
        {
            // The kpiId comes from the query string and the links from the JSON body; both go to
            // the service in one call.
            var data = GetController().SaveAccountLinks(kpiId, accountLinks);
            if (data)
                return JsonResponse(data.Data, HttpStatusCode.OK);

            throw data.Exception;
        }
    }
}
