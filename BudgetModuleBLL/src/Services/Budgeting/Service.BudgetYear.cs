using Lordenix;
using ElriDex.Enums;
using Severity = ElriDex.Enums.Severity;
using ElriDex.Helpers;
using ElriDex.Models;
using ElriDex.Models.Exceptions;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Models.Budgeting;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BudgetModule.BLL.Services.Budgeting
{
    public class BudgetYearSwitchApproveService
    {
        private readonly LordenixCore Core;

        public BudgetYearSwitchApproveService(LordenixCore core)
        {
            this.Core = core;
        }

        #region Masssing approving
        /// <summary>
        /// Approve all yearly budgets of the year and budget type provded in the model
        /// </summary>
        public void ApproveAllBudgets(BudgetTypeStatusModel model, int authenticatedUserId, bool includeVirements)
        {
            // Outer year budgets are rejected before anything is logged or read, so a refused
            // request leaves no action record.
            CheckWhetherBudgetTypeIsNotOuter(model);
            // The action is saved on the model before any budget is touched, so it stays recorded
            // even if validation then throws.
            LogBudgetingAction(model, authenticatedUserId, "Mass approve budgets");

            // Fetch all yearly budgetTypes of year and type provided
            DataTable dt = Core.Database.FillTable(@"SELECT 
y.ID
  FROM _as_DORDERA_BudgetYear y
  LEFT JOIN _as_DORDERA_SdbipGoals g ON y.SdbipGoalsId = g.ID
WHERE g.YearId = @Year AND y.BudgetTypeId = @BudgetTypeId",
        new Dictionary<string, object>()
        {
            { "@Year", model.YearId },
            { "@BudgetTypeId", model.BudgetTypeId },
        });


            ErrorCollection errors = new ErrorCollection();

            // Every budget year is validated before any is approved, so one failing year stops the
            // whole batch with nothing saved.
            foreach (DataRow row in dt.Rows)
            {
                foreach (var error in ApproveBudgetYearValidation(row.FieldOrDefault<long>("ID")).Errors)
                {
                    errors.Add(error);
                }

                // This check runs after each row, so the exception carries the errors of the rows
                // seen so far, not of every row.
                if (errors.HasErrors())
                {
                    throw new ValidationException(errors);
                }
            }
            // A set keeps each SDBIP once, so one push covers it even when several of its years
            // are active.
            HashSet<long> activeBudgets = new HashSet<long>();
            // For all the yearly budgetTypes, approve it
            foreach (DataRow budgetRow in dt.Rows)
            {
                // Batch mode stops each approval from pushing on its own; the single push below
                // replaces them.
                var activeBudgetResult = ApproveBudgetYear(budgetRow.FieldOrDefault<long>("ID"), authenticatedUserId, includeVirements, true);

                // Get all the active budgetYears currently approved
                if (activeBudgetResult.Valid && activeBudgetResult.Data.IsActiveBudget)
                {
                    activeBudgets.Add(activeBudgetResult.Data.BudgetHeader.SdbipId);
                }
            }

            // Get Active Budget
            if (activeBudgets.Any())
            {
                // At this point all budget years that were provided were all approved, so we can basically push to data using the query since they are the "active budgets"
                string budgetTypeName = Core.Database.RunScalar<string>(@"SELECT Name FROM _as_DORDERA_BudgetType WHERE ID = @BudgetTypeId",
            new Dictionary<string, object>()
            {
                { "@BudgetTypeId", model.BudgetTypeId },
            });

                // The push is limited to the SDBIPs whose approved year is active, as a
                // comma-joined id list.
                PushBudgetFromDataQuery(model.YearId, budgetTypeName, authenticatedUserId, includeVirements, activeBudgets.ToArray());
            }
        }
        #endregion

        /// <summary>
        /// Toggle which budgetYear is the active budgetYear for a give SDBIP based on the year and budget type
        /// </summary>
        /// <param name="budgetYearId"></param>
        /// <param name="authenticatedUserId"></param>
        /// <returns></returns>
        public ActionResult<BudgetYear> SwitchActiveBudget(long budgetYearId, long authenticatedUserId)
        {
            // This overload takes the core, unlike the loads in ApproveBudgetYear and
            // ApproveBudgetYearValidation.
            BudgetYear budgetYear = new BudgetYear(Core).LoadById(budgetYearId);

            if (budgetYear == null)
            {
                return ActionResultHelpers
                    .ReturnFailedException(budgetYear,
                    new ValidationException($"No budget year has been found for id {budgetYearId}!"));
            }

            // Only approved years may become active, since their lines are what gets posted to the
            // ledger.
            if (budgetYear.WorkflowStatus != WorkflowStatus.Approved)
            {
                return ActionResultHelpers
                    .ReturnFailedException(budgetYear,
                    new ValidationException("The provided year has not been approved yet!"));
            }

            // Reload goals infomation just since these are going to get resubmitted into sage.
            budgetYear.LoadGoalsInfo();
            // Reload all the budgetlines just to send them to Sage
            budgetYear.LoadBudgetLines();

            // Goals and budget lines must be reloaded above before posting, or stale data would be
            // sent.
            new BudgetHelper(Core).PostBudgets(budgetYear, authenticatedUserId);

            return ActionResultHelpers.ReturnValid(budgetYear);
        }

        #region Masssing Switch
        /// <summary>
        /// Switch Active Budgets of all the budgetYears of given the year and budget type provded in the model
        /// </summary>
        public void SwitchActiveBudgets(BudgetTypeStatusModel model, int authenticatedUserId)
        {
            // Outer year budgets are rejected before anything is logged or read.
            CheckWhetherBudgetTypeIsNotOuter(model);
            LogBudgetingAction(model, authenticatedUserId, "Mass switch active budgets");

            // Fetch all yearly budgetTypes of year and type provided
            DataTable dt = Core.Database.FillTable(@"SELECT 
y.*
  FROM _as_DORDERA_BudgetYear y
  LEFT JOIN _as_DORDERA_SdbipGoals g ON y.SdbipGoalsId = g.ID
WHERE g.YearId = @Year AND y.BudgetTypeId = @BudgetTypeId",
        new Dictionary<string, object>()
        {
            { "@Year", model.YearId },
            { "@BudgetTypeId", model.BudgetTypeId },
        });

            ErrorCollection errors = new ErrorCollection();
            // The query keeps rows of every status, so this list holds all matching budget years.
            var budgetYears = DataAwareObjectHelper.DataTableToList<BudgetYear>(dt);

            // Show error if there are not approved yearly budgets
            if (budgetYears.Any(y => y.WorkflowStatus != WorkflowStatus.Approved))
            {
                // An empty list passes this check, so the push below still runs when no budget
                // years match.
                errors.Add(Severity.Error, "Not all budget years have been approved yet");
            }

            if (errors.HasErrors())
            {
                throw new ValidationException(errors);
            }

            // No SDBIP ids are given, so the stored procedure gets no SDBIP filter and handles the
            // whole year and budget type.
            PushBudgetFromDataQuery(model.YearId, model.BudgetTypeName, authenticatedUserId, model.IncludeVirements);
        }
        #endregion

        /// <summary>
        /// Runs a query which inserts the data into sage by moving via sage budget data
        /// </summary>
        /// <param name="yearId">Year id by calendar not municipal year</param>
        /// <param name="budgetTypeName">Active budget type name</param>
        /// <param name="authenticatedUserId"></param>
        /// <param name="includeVirements"></param>
        private void PushBudgetFromDataQuery(long yearId, string budgetTypeName, int authenticatedUserId, bool includeVirements = true, long[] sdbipIds = null)
        {
            // The push style and current SCOA version are read on every call and go to the stored
            // procedure as parameters.
            Enums.Enums.BudgetPushStyle pushStyle = new SettingsHelper(Core).GetBudgetPushStyle();
            string scoaVersion = new ScoaDatabaseHelper(Core).GetCurrentScoaVersion().Name;
            // Get calendar year
            int startYear = Core.Database.RunScalar<int>("SELECT YEAR(dYearStartDate) FROM _etblPeriodYear where idYear = @YearId", new Dictionary<string, object>() { { "@YearId", yearId } });

            // We can approve here since switching the active budget will only be for approved budgets

            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                { "@Year", startYear },
                { "@BudgetTypeName", budgetTypeName },
                { "@Scoa", scoaVersion },
                { "@authUser", authenticatedUserId },
                { "@UseVirements", includeVirements },
                { "@pushStyle", (int)pushStyle },
            };
            // The procedure takes a calendar start year, which is why the period year id is turned
            // into a year first.
            string query = "EXEC _as_sp_PushBudgetsToSage @StartYear = @year, @DataType = @BudgetTypeName, @ScoaVersion = @Scoa, @AuthUserId = @authUser, @IncludeVirements = @UseVirements, @BudgetPushStyle = @pushStyle";

            // The SDBIP filter is appended only when ids are given; without it the procedure gets
            // no SDBIP list.
            if (sdbipIds != null)
            {
                query += ", @SDBIPIDs = @sdbips";
                parameters.Add("@sdbips", string.Join(",", sdbipIds));
            }

            Core.Database.Run(query, parameters);
        }

        /// <summary>
        /// This is the service portion of approving a year and performs the actual service meant for resubmitting data to sage if active by the specified budget type and year
        /// </summary>
        /// <param name="budgetYearId"></param>
        public ActionResult<BudgetYear> ApproveBudgetYear(long budgetYearId, int authenticatedUserId, bool includeVirements, bool batchMode)
        {
            BudgetYear budgetYear = new BudgetYear().LoadById(budgetYearId);

            if (budgetYear == null)
            {
                return ActionResultHelpers
                    .ReturnFailedException(budgetYear,
                    new BudgetModuleNotFoundException("budgetYear", budgetYearId));
            }

            // Check if all accounts have been created. If not, then the user should be informed first before they can approve this
            if (!new SdbipService(Core).AreAllAccountsCreated(budgetYear.BudgetHeader.Sdbip))
            {
                return ActionResultHelpers.ReturnFailedMessage(budgetYear, "Not all accounts have been created yet!");
            }

            // Reload goals infomation just since these are going to get resubmitted into sage.
            budgetYear.LoadGoalsInfo();
            // Reload all the budgetlines just to send them to Sage
            budgetYear.LoadBudgetLines();

            // Only a null list is rejected; an empty list of lines still gets approved.
            if (budgetYear.BudgetLines == null)
            {
                return ActionResultHelpers.ReturnFailedMessage(budgetYear, "No budget lines for this year!");
            }

            budgetYear.WorkflowStatus = WorkflowStatus.Approved;
            // The approved status is saved before the push, so it stays saved even if the push
            // fails.
            budgetYear.Save(false);

            // On batch mode, the method that calls this must submit it in bulk
            if (budgetYear.IsActiveBudget && !batchMode)
            {
                PushBudgetFromDataQuery(budgetYear.YearId, budgetYear.BudgetType.Name, authenticatedUserId, includeVirements, new long[] { budgetYear.BudgetHeader.SdbipId });
            }

            return ActionResultHelpers.ReturnValid(budgetYear);
        }

        /// <summary>
        /// This repeats the approval checks without saving, so a batch can check every year before
        /// changing any.
        /// </summary>
        public ErrorCollection ApproveBudgetYearValidation(long budgetYearId)
        {
            ErrorCollection errors = new ErrorCollection();
            BudgetYear budgetYear = new BudgetYear().LoadById(budgetYearId);

            if (budgetYear == null)
            {
                errors.Add(Severity.Error, "BudgetYear does not exist");
                return errors;
            }
            // Check if all accounts have been created. If not, then the user should be informed first before they can approve this
            if (!new SdbipService(Core).AreAllAccountsCreated(budgetYear.BudgetHeader.Sdbip))
            {
                errors.Add(Severity.Error, "Not all accounts have been created yet!");
            }

            return errors;
        }

        /// <summary>
        /// This is just for a method to not have duplicate code
        /// </summary>
        public static void CheckWhetherBudgetTypeIsNotOuter(BudgetTypeStatusModel model)
        {
            if (model.BudgetTypeIsOuterYear)
            {
                throw new ValidationException("Cannot perform action on outer year budgets");
            }
        }
        /// <summary>
        /// This sets the action and user on the model and saves it, which records who started a
        /// mass action.
        /// </summary>
        public static void LogBudgetingAction(BudgetTypeStatusModel model, int authenticatedUserId, string actionType)
        {
            model.BudgetActionType = actionType;
            model.AuthenticatedUser = authenticatedUserId;
            model.Save(false);
        }
    }
}
