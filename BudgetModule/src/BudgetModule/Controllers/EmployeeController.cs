/*
 * Web API endpoints for Employee records, plus lookups that relate users to employees. Reads load
 * Employee objects directly. Saves, deletes and lookups go through EmployeeService and return its
 * ActionResult's Data as JSON with 200. Where success is tested, a failure rethrows the result's
 * Exception. The three lookup routes use the standard Authorize attribute instead of the
 * permission-based Authorization attribute.
 */
namespace BudgetModule.Controllers
{
    using System.Diagnostics.CodeAnalysis;
    using System.Net;
    using System.Net.Http;
    using System.Web.Http;
    using System.Web.Http.Cors;

    using Lordenix.DataAwareObject;
    using Lordenix.Helpers.Extentions;

    using TorviVan.Attributes;
    using TorviVan.Controllers;

    using BudgetModule.BLL.Models;
    using BudgetModule.BLL.Models.IDP;
    using BudgetModule.BLL.Services;

    using Department = BudgetModule.BLL.Models.IDP.Department;

    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [RoutePrefix("api/Employee")]
    [ExcludeFromCodeCoverage]
    public class EmployeeController : BaseApiController
    {
        #region Crud

        [HttpGet]
        [Authorization("96345806-b555-4e58-a4da-16d87aa9f716")]
        public HttpResponseMessage Get()
        {
            // Loads the full employee list with no filter or paging.
            var employees = new Employee().GetList<Employee>();

            return JsonResponse(employees, HttpStatusCode.OK);
        }

        [HttpGet]
        [Authorization("b95748e6-6b2c-4740-99f6-b15338ca90d5")]
        public HttpResponseMessage Get(long id)
        {
            var employee = new Employee().LoadById(id);

            return JsonResponse(employee, HttpStatusCode.OK);
        }

        [HttpPost]
        [Authorization("3037bc61-c3a5-4aa1-ae48-619623de629c")]
        public HttpResponseMessage Post([FromBody] Employee employee)
        {
            // Post and Put both go through Save. Put's route id is not passed on, so the body
            // decides which employee is written.
            return this.Save(employee);
        }

        [HttpPut]
        [Authorization("3037bc61-c3a5-4aa1-ae48-619623de629c")]
        public HttpResponseMessage Put(long id, [FromBody] Employee employee)
        {
            return this.Save(employee);
        }

        private HttpResponseMessage Save(Employee employee)
        {
            var result = new EmployeeService().Save(employee);

            if (result)
            {
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }

            throw result.Exception;
        }

        [HttpDelete]
        [Authorization("1ff935f3-e64e-42bf-9868-c5f75ed080ef")]
        public HttpResponseMessage Delete(long id)
        {
            // The employee is loaded by id and the loaded object, not the bare id, is handed to
            // the service. This action uses the same permission id as the delegation Delete route.
            var employee = new Employee().LoadById(id);

            var result = new EmployeeService().Delete(employee);

            if (result)
            {
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }

            throw result.Exception;
        }

        #endregion

        #region Methods

        [Authorize]
        [HttpGet]
        [Route("GetDepartmentForUser")]
        public HttpResponseMessage GetDepartmentForUser()
        {
            // Looks up the department for the signed-in caller's own user ID; no id is taken from
            // the request.
            var result = new EmployeeService().GetDepartmentForUser(this.AuthenticatedUser.ID);

            if (result)
            {
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }

            throw result.Exception;
        }

        [Authorize]
        [HttpGet]
        [Route("CheckIfAllUsersAreLinked")]
        public HttpResponseMessage CheckIfAllUsersAreLinkedToAnEmployee()
        {
            var result = new EmployeeService().CheckIfAllUsersAreLinkedToAnEmployee();

            return JsonResponse(result.Data, HttpStatusCode.OK);
        }

        [Authorize]
        [HttpGet]
        [Route("GetUsersWithEmployeeDetails")]
        public HttpResponseMessage GetUsersWithEmployeeDetails()
        {
            var result = new EmployeeService().GetUsersWithEmployeeDetails();

            return JsonResponse(result.Data, HttpStatusCode.OK);
        }
        #endregion
    }
}
