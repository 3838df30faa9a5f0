/*
 * Lists all validation rules and saves edits to a single rule; both actions sit behind the same
 * authorization key.
 */
using Lordenix.DataAwareObject;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Models;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers
{
    [RoutePrefix("api/ValidationRule")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class ValidationRuleController : BaseApiController
    {
        [HttpGet]
        [Authorization("0433df2e-da0a-4c89-b7de-3a399a544c81")]
        public HttpResponseMessage Get()
        {
            return JsonResponse(new ValidationRule().GetList<ValidationRule>());
        }
        [HttpPut]
        [Authorization("0433df2e-da0a-4c89-b7de-3a399a544c81")]
        public HttpResponseMessage Put(long id, [FromBody] ValidationRule rule)
        {
            // The id from the URL overwrites any ID sent in the body, so the route alone decides
            // which rule Save(true) writes; the caller gets an empty 200 response.
            rule.ID = id;
            rule.Save(true);
            return EmptyJsonResponse(HttpStatusCode.OK);
        }
    }
}
