/*
 * Serves KPI headers through the generic ExtendedBaseApiController, parameterised with
 * KpiHeaderService and the KpiHeader model. The class overrides the base class's authorization key
 * properties, and post and put return the same key. Two extra reads sit on top of the base
 * actions: one lists headers filtered by SDBIP id, and the other asks whether a header has KPIs.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Extentions;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.PMS;
using BudgetModule.BLL.Services.PMS;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers.Pms
{
    [RoutePrefix("api/KpiHeader")]
    [EnableCors("*","*","*")]
    [ExcludeFromCodeCoverage]
    public class KpiHeaderController : ExtendedBaseApiController<KpiHeaderService, KpiHeader>
    {
        #region Base Method Overrides
        public override string GetAuthorizationKey
        {
            get { return "53391d7b-9381-4928-98b6-ee82106441ad"; }
        }
        public override string GetIdAuthorizationKey
        {
            get { return "9f3f9e1a-bd88-48ac-bc0e-0b0adec3959c"; }
        }
        public override string PostAuthorizationKey
        {
            get { return "c886d9ed-8235-46d0-9372-3b29caa06c74"; }
        }
        public override string PutAuthorizationKey
        {
            get { return "c886d9ed-8235-46d0-9372-3b29caa06c74"; }
        }
        public override string DeleteAuthorizationKey
        {
            get { return "adfa1b17-e1b5-44af-9935-03cc965089b1"; }
        }
        #endregion

        [HttpGet]
        [Authorization("9f3f9e1a-bd88-48ac-bc0e-0b0adec3959c")]
        [Route("GetBySdbip")]
        [ModuleLicense("PMS")]
        public HttpResponseMessage GetBySdbip(long id)
        {
            
            // Filters with a dictionary of property name to value. The route parameter named id is
            // matched against SdbipId, not the header's own id, so id=7 returns the headers whose
            // SdbipId is 7.
            IEnumerable<KpiHeader> pmsKpiHeaders = new KpiHeader(Core).GetList<KpiHeader>(new Dictionary<string, object>() { { "SdbipId", id } });

            return JsonResponse(pmsKpiHeaders, HttpStatusCode.OK);
        }
        [HttpGet]
        [Authorization("9f3f9e1a-bd88-48ac-bc0e-0b0adec3959c")]
        [ModuleLicense("PMS")]
        public HttpResponseMessage DoesObjectHaveKpis(long id)
        {
            // Delegates to the object returned by the base class's GetController(). A valid result
            // returns its Data, and an invalid one rethrows its exception instead of returning
            // messages.
            var result = GetController().DoesHeaderHaveKpis(id);
            if (result.Valid)
            {
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }
            else
            {
                throw result.Exception;
            }
        }
    }
}
