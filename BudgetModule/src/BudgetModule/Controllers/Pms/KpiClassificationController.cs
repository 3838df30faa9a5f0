/*
 * Serves KPI classifications under api/KpiClassification through the inherited CRUD actions only.
 */
using TorviVan.Controllers;
using System.Web.Http.Cors;
using System.Web.Http;
using BudgetModule.BLL.Models.PMS;
using BudgetModule.BLL.Services.PMS;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.Controllers.Pms
{
    [EnableCors("*", "*", "*")]
    [RoutePrefix("api/KpiClassification")]
    [ExcludeFromCodeCoverage]
    public class KpiClassificationController : ExtendedBaseApiController<KpiClassificationService, KpiClassification>
    {
        /// <summary>
        /// Reuses the exact key set of the Kpi and KpiActual controllers, so the same permissions
        /// govern the base actions of all three.
        /// </summary>
        public override string GetAuthorizationKey => "53391d7b-9381-4928-98b6-ee82106441ad";
        public override string GetIdAuthorizationKey => "9f3f9e1a-bd88-48ac-bc0e-0b0adec3959c";
        public override string PostAuthorizationKey => "c886d9ed-8235-46d0-9372-3b29caa06c74";
        public override string PutAuthorizationKey => "c886d9ed-8235-46d0-9372-3b29caa06c74";
        public override string DeleteAuthorizationKey => "adfa1b17-e1b5-44af-9935-03cc965089b1";

    }
}
