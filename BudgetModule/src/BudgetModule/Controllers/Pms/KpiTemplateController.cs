/*
 * Serves KPI templates entirely through ExtendedBaseApiController with KpiTemplateService and the
 * KpiTemplate model. The class adds no actions and only overrides the base class's authorization
 * key properties.
 */
using TorviVan.Controllers;
using BudgetModule.BLL.Models.PMS;
using BudgetModule.BLL.Services.PMS;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers.Pms
{
    [RoutePrefix("api/KpiTemplate")]
    [EnableCors("*", "*", "*")]
    [ExcludeFromCodeCoverage]
    public class KpiTemplateController : ExtendedBaseApiController<KpiTemplateService, KpiTemplate>
    {
        #region Base Method Overrides
        public override string GetAuthorizationKey
        {
            get { return "bbe4b21a-0bae-49a9-8dc3-10605be0a5d1"; }
        }
        public override string GetIdAuthorizationKey
        {
            get { return "cf6a4e9a-0b3a-4c38-81f7-fe7912341324"; }
        }
        /// <summary>
        /// Post and Put share one key, while get, get-by-id and delete each have their own.
        /// </summary>
        public override string PostAuthorizationKey
        {
            get { return "af8a198f-0cb0-46ed-bdb9-629528ba215e"; }
        }
        public override string PutAuthorizationKey
        {
            get { return "af8a198f-0cb0-46ed-bdb9-629528ba215e"; }
        }
        public override string DeleteAuthorizationKey
        {
            get { return "bfe6193f-d71f-4444-9b44-c569b5d79113"; }
        }
        #endregion
    }
}
