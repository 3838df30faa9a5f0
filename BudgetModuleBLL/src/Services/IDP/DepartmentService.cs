/*
 * Manages departments through the generic base controller, adding a guarded save and a delete
 * check. Save first calls CanSwitchResponsiblePerson, which loads the stored department and blocks
 * a change of responsible person while batches of the department are in workflow status 2 or 3.
 * Only if that check passes does the base save run. After a valid save of an already stored
 * department, UpdateBatchesForResponsiblePerson copies the new person onto the department's
 * batches in workflow status 1 and onto the KPIs under its KPI headers. CanDelete gathers one
 * error for each kind of record that still references the department.
 */
using Lordenix;
using ElriDex.Helpers;
using ElriDex.Models;
using ElriDex.Services;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Models.IDP;
using BudgetModule.BLL.Models.PMS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TorviVan.Controllers;

namespace BudgetModule.BLL.Services.IDP
{
    public class DepartmentService : BaseController<Department>
    {
        public DepartmentService(LordenixCore core) : base(core) { }

        public override ActionResult<Department> Save(Department data)
        {
            try
            {
                if (data == null)
                    return ActionResultHelpers.ReturnFailedMessage<Department>(data, @"The data provided for saving is not set. Please contact support if the error persists.");

                ActionResult<Department> result;

                // The stored copy is loaded here, before base.Save overwrites the row, so the
                // previous responsible person is still known when the batches are updated
                // afterwards.
                if (CanSwitchResponsiblePerson(data, out var oldDepartment))
                {
                    result = base.Save(data);

                    // oldDepartment is null for a department not yet stored, so there is nothing
                    // to carry over, and a failed save leaves batches and KPIs untouched.
                    if (result.Valid && oldDepartment != null)
                        UpdateBatchesForResponsiblePerson(data, oldDepartment);
                }
                else
                    result = ActionResultHelpers.ReturnFailedException<Department>(data, new BudgetModuleException("There are pending and / or rejected PMS related workflows assigned to the responsible person. Changing the responsible person is therefore " + 
                        "blocked."));

                return result;
            }
            catch (Exception e)
            {
                // Exceptions from the check, the save or the batch update are returned as a failed
                // result rather than thrown.
                return ActionResultHelpers.ReturnFailedException(data, e);
            }
        }

        /// <summary>
        /// Runs four separate lookups and adds one error for each lookup that finds rows, so a
        /// department referenced in several places gets several messages. An empty collection means
        /// none of the lookups found a reference.
        /// </summary>
        public override ErrorCollection CanDelete(Department data)
        {
            ErrorCollection errors = new ErrorCollection();

            DataTable dtMTIDP = Core.Database.FillTable($@"SELECT * FROM {new Sdbip(Core).TableName}
				 where ResponsibleDepartmentId = {data.ID}");
            if (dtMTIDP.Rows.Count > 0)
                errors.Add(ElriDex.Enums.Severity.Error, $@"The Department cannot be deleted because it is still in use by the SDBIP(s) with code(s): 
					{string.Join(", ", dtMTIDP.Rows.Cast<DataRow>().Select(row => row["code"]))}");

            // Child departments are found in the department's own table through
            // ParentDepartmentId.
            DataTable dtChildren = Core.Database.FillTable($"select * from {data.TableName} where ParentDepartmentId = {data.ID}");
            if (dtChildren.Rows.Count > 0)
                errors.Add(ElriDex.Enums.Severity.Error, $@"The Department cannot be deleted because it is still in use by the Department(s) with code(s): 
				{string.Join(", ", dtChildren.Rows.Cast<DataRow>().Select(row => row["code"]))}");

            DataTable dtKpa = Core.Database.FillTable($"select * from {new Kpa(Core).TableName} where DepartmentId = {data.ID}");
            if (dtKpa.Rows.Count > 0)
                errors.Add(ElriDex.Enums.Severity.Error, $@"The Department cannot be deleted because it is still in use by the KPA(s) with code(s):
				{string.Join(", ", dtKpa.Rows.Cast<DataRow>().Select(row => row["code"]))}");

            // KPI headers are listed by IdpReferenceNo instead of by code.
            DataTable dtKpaHeader = Core.Database.FillTable($"select * from {new KpiHeader(Core).TableName} where DepartmentId = {data.ID}");
            if (dtKpaHeader.Rows.Count > 0)
                errors.Add(ElriDex.Enums.Severity.Error, $@"The Department cannot be deleted because it is still in use by the KPI header(s) with code(s):
				{string.Join(", ", dtKpaHeader.Rows.Cast<DataRow>().Select(row => row["IdpReferenceNo"]))}");

            return errors;
        }

        /// <summary>
        /// Determines whether the responsible person of the department can be switched.
        /// The switch is blocked while batches of the department are in workflow status 2 or 3.
        /// </summary>
        /// <param name="department">The department as it is to be saved.</param>
        /// <param name="oldDepartment">The department as currently stored, or null for a new department.</param>
        /// <returns>Whether the responsible person can be switched.</returns>
        public virtual bool CanSwitchResponsiblePerson(Department department, out Department oldDepartment)
        {
            oldDepartment = null;
            // An ID below 1 marks a department that is not yet stored; it has no previous person
            // to protect, so the switch is allowed and oldDepartment stays null.
            if (department.ID < 1)
                return true;

            oldDepartment = new Department(Core).LoadById(department.ID);
            
            // Only a change away from an assigned person is checked; when the stored
            // ResponsiblePersonId is 0, any new value is allowed.
            if (oldDepartment.ResponsiblePersonId != department.ResponsiblePersonId && oldDepartment.ResponsiblePersonId != 0)
            {
                
                // The interpolated {2} and {3} become the literal numbers, so the SQL reads
                // WorkflowStatus IN ( 2, 3), while the department id is passed as a parameter.
                var numberOfBatches = Core.Database.RunScalar<int>($@"SELECT COUNT(*) FROM {new Batch(Core).TableName}
				WHERE DepartmentId = @DepartmentId
				AND WorkflowStatus IN ( {2}, {3})", 
                new Dictionary<string, object> { { "@DepartmentId", department.ID } }  );

                return numberOfBatches == 0;
            }

            return true;
        }

        public virtual void UpdateBatchesForResponsiblePerson(Department department, Department oldDepartment)
        {
            // Repeats the change test from CanSwitchResponsiblePerson, so an unchanged person, or
            // a department that had no person before, leaves all rows as they are.
            if (oldDepartment.ResponsiblePersonId != department.ResponsiblePersonId && oldDepartment.ResponsiblePersonId != 0)
            {
                // Two UPDATE statements run as one batch. The first reassigns the department's
                // batches in workflow status 1 with BatchTypeID 1, 3 or 4. The second reassigns
                // every KPI whose header belongs to the department. Because the WHERE clause
                // filters on the header's DepartmentId, the LEFT JOIN acts like an inner join.
                var query = $@"
					UPDATE {new Batch(Core).TableName} 
					SET ResponsiblePersonId = @ResponsiblePersonId
					WHERE DepartmentId = @DepartmentId
					AND WorkflowStatus = 1
					AND BatchTypeID IN ( {1}, {3}, {4} )

					UPDATE {new Kpi(Core).TableName}
					SET ResponsiblePersonId = @ResponsiblePersonId
					FROM {new Kpi(Core).TableName} amk
					LEFT JOIN {new KpiHeader(Core).TableName} amkh ON amk.KpiHeaderId = amkh.ID
					WHERE amkh.DepartmentId = @DepartmentId";

                Core.Database.Run(query, new Dictionary<string, object>()
                {
                    { "@DepartmentId", department.ID },
                    { "@ResponsiblePersonId", department.ResponsiblePersonId }
                });
			}
        }
    }
}
