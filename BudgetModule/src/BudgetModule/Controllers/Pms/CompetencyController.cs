/*
 * Serves competency records under api/Competency through the inherited CRUD actions. It also adds
 * a lookup of competencies by group id, returned as JSON with status 200.
 */
using TorviVan.Controllers;
using System.Web.Http.Cors;
using System.Web.Http;
using BudgetModule.BLL.Models.PMS;
using TorviVan.Attributes;
using BudgetModule.BLL.Services.PMS;
using System.Diagnostics.CodeAnalysis;


namespace BudgetModule.Controllers.Pms
{
    [EnableCors("*", "*", "*")]
    [RoutePrefix("api/Competency")]
    [ExcludeFromCodeCoverage]
    public class CompetencyController : ExtendedBaseApiController<CompetencyService, Competency>
    {
        /// <summary>
        /// Both reads share one key and all writes share another. The GetByGroup action below is
        /// guarded by the write key rather than the read key.
        /// </summary>
        public override string GetAuthorizationKey => "33dab93b-5236-4630-85da-eb5132881ad8";
        public override string GetIdAuthorizationKey => "33dab93b-5236-4630-85da-eb5132881ad8";
        public override string PostAuthorizationKey => "79106911-8b1a-414e-8439-1b091a932ab4";
        public override string PutAuthorizationKey => "79106911-8b1a-414e-8439-1b091a932ab4";
        public override string DeleteAuthorizationKey => "79106911-8b1a-414e-8439-1b091a932ab4";


        [HttpGet]
        [Authorization("79106911-8b1a-414e-8439-1b091a932ab4")]
        [Route("GetByGroup")]
        [ModuleLicense("PMS")]
        public System.Net.Http.HttpResponseMessage GetComptenciesByGroup(long competencyGroupId)
        {

            // The group id comes from the query string. Whatever the service returns is serialized
            // as it is, with no success check.
            var data = GetController().GetCompetencies(competencyGroupId);

            return this.JsonResponse(data, System.Net.HttpStatusCode.OK);
        }
    }
}
