using System.Collections.Generic;
using System.Linq;
using Lordenix;
using ElriDex;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using System.ComponentModel.DataAnnotations;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Models.IDP;
using Newtonsoft.Json;

namespace BudgetModule.BLL.Models
{
    /// <summary>
    /// An employee
    /// </summary>
    public class Employee : DataAwareObject, IValidatable
    {
        /// <summary>
        /// Initializes a new instance of the Employee class.
        /// </summary>
        public Employee() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        /// <summary>
        /// Initializes a new instance of the Employee class.
        /// </summary>
        /// <param name="core"></param>
        public Employee(LordenixCore core) : base(core)
        {
        }

        /// <summary>
        /// First name of the employee
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// The last name of the employee
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// The role of the employee
        /// </summary>
        public string Role { get; set; }

        /// <summary>
        /// Full name of employee
        /// </summary>
        [IgnoreProperty]
        [JsonIgnore]
        public string FullName => $"{FirstName} {LastName}";

        /// <summary>
        /// The code of the employee
        /// </summary>
        public string EmployeeNumber { get; set; }

        /// <summary>
        /// Email address of the employee
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Department this employee works for
        /// </summary>
        public long DepartmentId { get; set; }

        /// <summary>
        /// Department this employee works for
        /// </summary>
        [IgnoreProperty]
        public string DepartmentName => new Department(LinkedLordenixCore).LoadById<Department>(DepartmentId)?.Name??string.Empty;

        /// <summary>
        /// This employee can also be a user
        /// </summary>
        public long EmployeeUserId { get; set; }

        /// <summary>
        /// The manager of the employee
        /// </summary>
        public long ManagerId { get; set; }

        /// <summary>
        /// This method is used to validate the object.
        /// </summary>
        /// <returns>The error collection.</returns>
        public ErrorCollection GetValidationErrors()
        {
            var validationContext = new ValidationContext(this);
            var results = new List<ValidationResult>();
            Validator.TryValidateObject(this, validationContext, results, true);

            ErrorCollection errors = new ErrorCollection(results);
            // Counts other rows, excluding this one by ID, that point to the same user, so
            // re-saving an existing employee does not flag itself.
            if (LinkedLordenixCore.Database.RunScalar<int>("SELECT COUNT(ID) FROM " + TableName + " WHERE EmployeeUserId = @userId AND ID <> @id", new Dictionary<string, object>
            {
                {"@userId", EmployeeUserId },
                {"@id", ID }
            }) > 0)
            {
                // Raised as a warning; whether it blocks saving depends on how the caller treats
                // warning severity.
                errors.Add(ElriDex.Enums.Severity.Warning, "This user has already been coupled to employee details.");
            }

            // Both ids default to zero, so an employee with neither a user nor a manager set also
            // hits this check.
            if (EmployeeUserId == ManagerId)
            {
                errors.Add(ElriDex.Enums.Severity.Warning, "A user cannot be his own manager.");
            }

            return errors;
        }

        /// <summary>
        /// Retrieve the employeedetails by userid
        /// </summary>
        /// <param name="userId">The user id of the user</param>
        /// <returns>Employee details</returns>
        public Employee GetByUserId(long userId)
        {
            // Uses a new Employee on the default core, not this instance's core, and returns null
            // when no row matches.
            return new Employee().GetList(new Dictionary<string, object>()
            {
                {"EmployeeUserId", userId }
            }).FirstOrDefault() as Employee;
        }

        /// <summary>
        /// Determine if the employee number of this employee is already used by another employee
        /// </summary>
        /// <returns>True when the employee number is already used</returns>
        public bool EmployeeNumberExists()
        {
            // Excludes this row by ID so an unchanged number on an existing employee is not
            // reported as taken.
            return LinkedLordenixCore.Database.RunScalar<int>($@"SELECT COUNT(ID) FROM {TableName} WHERE EmployeeNumber = @employeeNumber AND ID <> @id", new Dictionary<string, object>
            {
                {"@employeeNumber", EmployeeNumber},
                {"@id", this.ID}
            }) > 0;
        }

        /// <summary>
        /// Determines if a username is already in use
        /// </summary>
        public bool UserNameUsed()
        {
            // Same duplicate check as in GetValidationErrors, returned as a boolean instead of an
            // error.
            return LinkedLordenixCore.Database.RunScalar<int>($@"SELECT COUNT(*) FROM {TableName} WHERE EmployeeUserId = @UserId AND ID != @ID", new Dictionary<string, object>
                {
                    {"@UserId", EmployeeUserId},
                {"@ID", ID},

                }) > 0;
        }

    }
}
