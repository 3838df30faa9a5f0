/*
 * Links platform users to Employee records. It finds a user's employee and that employee's
 * Department, checks whether every user above a fixed ID has an employee, and pairs each user with
 * an employee where one exists. Save is guarded against duplicate employee numbers and against a
 * second employee linked to the same user. The user list comes from the IUserService imported by
 * the constructor's MEF composition, so these methods depend on that composition having run.
 */
using TorviVan.Controllers;
using BudgetModule.BLL.Models;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using ElriDex.UserModule.Services;
using System.ComponentModel.Composition;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Models.IDP;
using ElriDex.Models;
using ElriDex.Models.Exceptions;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Structs;
using System.Collections.Generic;
using ElriDex.Helpers;
using ElriDex.UserModule.Models;

namespace BudgetModule.BLL.Services
{
    public class EmployeeService : BaseController<Employee>
    {
        [Import(typeof(IUserService))]
        private IUserService userService;
        
        public EmployeeService() : base(ModelCoreProviderHelper.CoreFetcher())
        {
            CompositionHelper.MefCompose(this);
        }
        
        public ActionResult<Department> GetDepartmentForUser(long userId)
        {
            // When this lookup returns null, the method ends with the failed BudgetModuleException
            // result below.
            Employee employee = new Employee().GetByUserId(userId);

            if (employee != null)
            {
                return ActionResultHelpers.ReturnValid(new Department(Core).LoadById(employee.DepartmentId));
            }

            return ActionResultHelpers.ReturnFailedException<Department>(null, new BudgetModuleException("No employee found for user id"));
        }
        
        public ActionResult<bool> CheckIfAllUsersAreLinkedToAnEmployee()
        {
            IEnumerable<IUser> users = userService.GetAll();

            foreach(var user in users)
            {
                Employee relatedEmployee = new Employee().GetByUserId(user.ID);
                // Users with ID 4 or lower are skipped, and the first unlinked user above 4 stops
                // the loop. For example, if users 3 and 7 are both unlinked, the result is false
                // at 7; if only user 3 is unlinked, the result is true.
                if (relatedEmployee == null && user.ID > 4)
                {
                    return ActionResultHelpers.ReturnValid(false);
                }
            }

            return ActionResultHelpers.ReturnValid(true);
        }

        public override ActionResult<Employee> Save(Employee data)
        {
            // The checks run in order, so a duplicate employee number is reported even when the
            // user link is also taken. base.Save runs only when both checks pass.
            if (data.EmployeeNumberExists())
            {
                return ActionResultHelpers.ReturnFailedException<Employee>(data, new ValidationException("An employee with the same employee number already exists."));
            }

            if (data.UserNameUsed())
            {
                return ActionResultHelpers.ReturnFailedException<Employee>(data, new ValidationException("An employee has already been linked to the selected user."));
            }
            else
            {
                return base.Save(data);
            }
        }

        public ActionResult<List<UserEmployee>> GetUsersWithEmployeeDetails()
        {
            IEnumerable<IUser> users = userService.GetAll();
            List<UserEmployee> returnValue = new List<UserEmployee>();
            foreach (IUser user in users)
            {
                UserEmployee userEmployee = new UserEmployee();
                userEmployee.user = user;
                Employee employee = new Employee().GetByUserId(user.ID);
                // A user with no employee still gets an entry, with its employee left unassigned,
                // so the list has exactly one item per user.
                if (employee != null)
                {
                    userEmployee.employee = employee;
                }

                returnValue.Add(userEmployee);
            }

            return ActionResultHelpers.ReturnValid(returnValue);
        }
    }
}
