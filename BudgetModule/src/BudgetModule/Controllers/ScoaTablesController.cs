/*
 * Exposes the SCOA versions stored in the database as JSON through ScoaDatabaseHelper. A call with
 * no id returns all versions, and a call with an id returns the version whose internal version
 * number matches it.
 */
using Lordenix.Helpers;
using TorviVan.Controllers;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModuleModels.Models;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers
{
    [RoutePrefix("api/ScoaTables")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class ScoaTablesController : BaseApiController
    {
        [HttpGet]
        [Authorize]
        public HttpResponseMessage Get()
        {
            var databaseHelper = new ScoaDatabaseHelper(Core);
            var tables = databaseHelper.GetAllScoaVersions();

            return JsonResponse(tables);
        }

        [HttpGet]
        [Authorize]
        public HttpResponseMessage Get(int id)
        {
            var databaseHelper = new ScoaDatabaseHelper(Core);
            var tables = databaseHelper.GetScoaVersionByInternalVersion(id);

            return JsonResponse(tables);
        }
    }
}
