/*
 * Serves competency groups under api/CompetencyGroup using only the inherited CRUD actions. The
 * class adds nothing but the keys those actions are given.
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
    [RoutePrefix("api/CompetencyGroup")]
    [ExcludeFromCodeCoverage]
    public class CompetencyGroupController : ExtendedBaseApiController<CompetencyGroupService, CompetencyGroup>
    {
        /// <summary>
        /// Uses the same key pair as the competency controller: one key for both reads, and one for
        /// post, put and delete.
        /// </summary>
        public override string GetAuthorizationKey => "33dab93b-5236-4630-85da-eb5132881ad8";
        public override string GetIdAuthorizationKey => "33dab93b-5236-4630-85da-eb5132881ad8";
        public override string PostAuthorizationKey => "79106911-8b1a-414e-8439-1b091a932ab4";
        public override string PutAuthorizationKey => "79106911-8b1a-414e-8439-1b091a932ab4";
        public override string DeleteAuthorizationKey => "79106911-8b1a-414e-8439-1b091a932ab4";
    }
}
