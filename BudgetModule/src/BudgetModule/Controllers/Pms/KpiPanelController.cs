/*
 * Serves KPI panels entirely through ExtendedBaseApiController, parameterised with KpiPanelService
 * and the KpiPanel model. The class adds no actions of its own and only overrides the
 * authorization key properties that the base class declares.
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
    [RoutePrefix("api/KpiPanel")]
    [EnableCors("*", "*", "*")]
    [ExcludeFromCodeCoverage]
    public class KpiPanelController : ExtendedBaseApiController<KpiPanelService, KpiPanel>
    {
        #region Base Method Overrides
        public override string GetAuthorizationKey
        {
            get { return "b68c8f24-9314-4720-9000-64b0865ecfc6"; }
        }
		public override string GetIdAuthorizationKey
        {
            get { return "3d802169-a35b-4811-9d0f-e9fe3228f4ff"; }
        }
        /// <summary>
        /// Post and Put return the same key, while get, get-by-id and delete each return a
        /// different one.
        /// </summary>
        public override string PostAuthorizationKey
        {
            get { return "2178fd7e-6d8a-42d2-b2f5-cbd45baa9b0b"; }
        }
        public override string PutAuthorizationKey
        {
            get { return "2178fd7e-6d8a-42d2-b2f5-cbd45baa9b0b"; }
        }
        public override string DeleteAuthorizationKey
        {
            get { return "0571e1d0-ec5e-4bfc-adf8-430c5df65ed8"; }
        }
        #endregion
    }
}
