using System;
using Lordenix;
using ElriDex.Helpers;
using ElriDex.Models;
using ElriDex.Models.Exceptions;
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Extentions;
using static BudgetModule.BLL.Enums.Enums;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.Budgeting;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TorviVan.Controllers;

namespace BudgetModule.BLL.Services.Budgeting
{
    /// <summary>
    /// Service for SDBIPs that also cascades saves and deletes to their goals, accounts and budget
    /// headers.
    /// </summary>
    public class SdbipService: BaseController<Sdbip>
    {
        private BudgetHeaderService BudgetHeaderService { get; }
        private BudgetYearService BudgetYearService { get; }
        private AccountService AccountService { get; }
        private SdbipGoalsService SdbipGoalsService { get; }

        public SdbipService(LordenixCore core) : base(core)
        {
            BudgetHeaderService = new BudgetHeaderService(Core);
            BudgetYearService = new BudgetYearService(Core);
            AccountService = new AccountService(Core);
            SdbipGoalsService = new SdbipGoalsService(core);
        }

        public override ActionResult<Sdbip> Save(Sdbip data)
        {
            // The SDBIP is saved first; goals are read and pruned against the new year range only
            // when this save succeeded.
            var result = base.Save(data);
            if (!result)
            {
                return result;
            }
            var years = new BudgetHelper(Core).GetYears(data.PeriodYearFromId, data.PeriodYearToId);
            //Since goals could be removed when changing the enddate, the goals should also be removed
            var allGoals = new SdbipGoals().GetList<SdbipGoals>(new Dictionary<string, object>() { { "SdbipId", data.ID } });
            // A goal is kept only if its YearId matches one of the years in the range; every goal
            // outside the range is deleted with its budget year.
            var goalsToDelete =
                allGoals.Where(
                    g => years.All(y => y.FieldOrDefault<int>("idYear") != g.YearId));

            foreach (var g in goalsToDelete)
            {
                DeleteGoalAndYear(g);
            }
            return result;
        }

        /// <summary>
        /// Checks if the SDBIP can be deleted
        /// </summary>
        /// <param name="data">SDBIP to check</param>
        /// <returns>Returns if the SDBIP can be deleted</returns>
        public override ErrorCollection CanDelete(Sdbip data)
        {
            var ec = new ErrorCollection();

            // Accounts and Goals are only checked when already loaded on the object; null lists
            // are skipped, not treated as empty.
            if (data.Accounts != null)
            {
                CheckAccountsForDelete(data, ec);
            }

            if (data.Goals != null)
            {
                CheckSdbipGoalsForDelete(data, ec);
            }

            // Budget headers are always queried by SdbipId, since they are not carried on the
            // SDBIP object.
            var budgetHeaders = new BudgetHeader().GetList<BudgetHeader>(new Dictionary<string, object>() {{"SdbipId", data.ID}});
            if (budgetHeaders.Any())
            {
                CheckBudgetsForDelete(ec,budgetHeaders);
            }

            return ec;
        }

        private void CheckBudgetsForDelete(ErrorCollection ec, IEnumerable<BudgetHeader> budgetHeaders)
        {
            foreach (var bh in budgetHeaders)
            {
                foreach (var error in BudgetHeaderService.CanDelete(bh).Errors)
                {
                    ec.Add(error);
                }
            }
        }

        private void CheckSdbipGoalsForDelete(Sdbip data, ErrorCollection ec)
        {
            foreach (var goal in data.Goals)
            {
                foreach (var error in SdbipGoalsService.CanDelete(goal).Errors)
                {
                    ec.Add(error);
                }
            }
        }

        private void CheckAccountsForDelete(Sdbip data, ErrorCollection ec)
        {
            foreach (var acc in data.Accounts)
            {
                foreach (var error in AccountService.CanDelete(acc).Errors)
                {
                    ec.Add(error);
                }
            }
        }

        /// <summary>
        /// Deletes an SDBIP
        /// </summary>
        /// <param name="data">SDBIP to delete</param>
        /// <returns>Returns a result of the delete</returns>
        public override ActionResult<Sdbip> Delete(Sdbip data)
        {
            try
            {
                //load all the dependent objects                
                if (data == null)
                {
                    return ActionResultHelpers.ReturnFailedMessage(data, "The data provided for deletion is not set. Please contact support if this error persists.");
                }

                if (data.ID == 0)
                {
                    return ActionResultHelpers.ReturnFailedMessage(data, "The data cannot be deleted as it was not yet saved.");
                }

                // Accounts are reloaded from the database so the delete check and the cascade use
                // the stored accounts, not the caller's list.
                LoadAccounts(data);

                //then check if it can be deleted
                var errors = CanDelete(data);
                if (errors.HasErrors())
                {
                    return ActionResultHelpers.ReturnFailedErrorCollection(data, errors);
                }

                //Check if it has errors again
                if (errors.HasErrors())
                {
                    throw new ValidationException(errors);
                }

                // Children are deleted before the SDBIP itself: accounts, then goals, then budget
                // headers.
                if (data.Accounts != null)
                {
                    foreach (var account in data.Accounts)
                    {
                        AccountService.Delete(account);
                    }
                }

                if (data.Goals != null)
                {
                    foreach (var goal in data.Goals)
                    {
                        SdbipGoalsService.Delete(goal);
                    }
                }

                var budgetHeader = new BudgetHeader();
                var budgetHeaders = budgetHeader.GetList<BudgetHeader>(new Dictionary<string, object>(){{ "SdbipId", data.ID }});
                foreach(var bh in budgetHeaders)
                {
                    BudgetHeaderService.Delete(bh);
                }


                data.Delete();

                return ActionResultHelpers.ReturnValid(data);
            }
            catch (System.Exception ex)
            {
                // Any failure during the cascade becomes a failed result; children already deleted
                // stay deleted.
                return ActionResultHelpers.ReturnFailedException(data, ex);
            }
        }

        /// <summary>
        /// Gets the SDBIP goals for the year range of the selected SDBIP
        /// </summary>
        /// <param name="sdbip">The SDBIP to get the goals for</param>
        /// <returns>The goals ordered by year</returns>
        public IEnumerable<SdbipGoals> GetSdbipGoals(Sdbip sdbip)
        {
            // A missing SDBIP or unset year range gives an empty list, not an error.
            if (sdbip == null || sdbip.PeriodYearFromId == 0 || sdbip.PeriodYearToId <= 0)
            {
                return new List<SdbipGoals>();
            }

            
            var years = new BudgetHelper(Core).GetYears(sdbip.PeriodYearFromId, sdbip.PeriodYearToId);
            var goals = new SdbipGoals().GetList<SdbipGoals>(new Dictionary<string, object>() { {"SdbipId", sdbip.ID }});

            // One goal per year in range: stored goals are reused, and years without one get a new
            // unsaved goal (ID 0) for this SDBIP.
            var sdbipGoals = years.Select(year =>
            {
                var goal = goals.FirstOrDefault(g => g.YearId == Convert.ToInt32(year["idYear"]));
                if (goal == null)
                {
                    //Adding this one to the goals
                    goal = new SdbipGoals()
                    {
                        SdbipId = sdbip.ID,
                        YearId = year.FieldOrDefault<int>("idYear")
                        
                    };
                }
                return goal;
            }).OrderBy(g => g.YearId);

            return sdbipGoals;
        }

        /// <summary>
        /// Gets a list of accounts as selected by the MSCOA and duplicate segments filter
        /// The accounts are returned as a list of segments
        /// The accounts are pre-validated
        /// the result contains the passed account list or null if it is invalid.
        /// </summary>
        /// <param name="sdbipId">The sdbip id to get accounts from</param>
        /// <returns>The result containing the list of segments</returns>
        public ActionResult<IEnumerable<AccountExtension>> GetSelectedMscoaAccounts(long sdbipId)
        {
            // An id of 0 means an unsaved SDBIP and is reported as not found.
            if( sdbipId == 0 )
            {
                return ActionResultHelpers.ReturnFailedException<IEnumerable<AccountExtension>>(null,new BudgetModuleNotFoundException(nameof(Sdbip),sdbipId));
            }
            var accounts = new AccountExtensionHelper(Core).GetAccountsWithSegmentsForSdbip(sdbipId);
            accounts = new AccountValidationHelper(Core).ValidateAccounts(accounts);
            return ActionResultHelpers.ReturnValid(accounts);
        }

        /// <summary>
        /// Checks if all the accounts are created for approval
        /// </summary>
        /// <param name="sdbip">The sdbip to get accounts from</param>
        /// <returns>True if all the accounts are created</returns>
        public bool AreAllAccountsCreated(Sdbip sdbip)
        {
            // Accounts are reloaded first; with no accounts All returns true.
            LoadAccounts(sdbip);
            return sdbip.Accounts.All(acc => acc.Status == AccountStatus.Created);
        }

        private void LoadAccounts(Sdbip data)
        {
            data.Accounts = new AccountExtension(Core).GetList<AccountExtension>(new Dictionary<string, object>() { { "SdbipId", data.ID } }).ToList();
        }


        /// <summary>
        /// The budget year linked to the goal is removed before the goal itself; FirstOrDefault
        /// passes null to Delete when no year is linked.
        /// </summary>
        private void DeleteGoalAndYear(SdbipGoals goal)
        {
            var year = new BudgetYear().GetList<BudgetYear>(new Dictionary<string, object>() { {"SdbipGoalsId",goal.ID} }).FirstOrDefault();
            BudgetYearService.Delete(year);
            SdbipGoalsService.Delete(goal);
        }
    }
}
