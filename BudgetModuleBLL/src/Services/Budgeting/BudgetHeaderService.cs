/*
 * Serves budget headers keyed by an SDBIP id: a lookup that falls back to a new unsaved header, a
 * cascading delete, a per-year allocation summary and a lookup by account name. Delete first runs
 * CanDelete, which asks the year service about every loaded budget year and merges its messages;
 * only when those report no errors does it delete each year through the same service and then the
 * header. Every method except GetByAccountName wraps its outcome in an ActionResult, while
 * GetByAccountName returns the header directly and throws on bad input.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lordenix;
using ElriDex.Enums;
using ElriDex.Helpers;
using ElriDex.Models;
using ElriDex.Models.Exceptions;
using Lordenix.DataAwareObject;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Structs;

namespace BudgetModule.BLL.Services.Budgeting
{
    public class BudgetHeaderService : BaseController<BudgetHeader>
    {
        /// <summary>
        /// Created once in the constructor and shared by Delete and CanDelete, so both consult the
        /// same year rules.
        /// </summary>
        private BudgetYearService YearService { get; }

        public BudgetHeaderService(LordenixCore core) : base(core)
        {
            YearService = new BudgetYearService(Core);
        }

        public ActionResult<BudgetHeader> GetBudgetHeaderBySdbipId(long sdbipId)
		{
            // FirstOrDefault yields null when no header is stored for this SDBIP, which the branch
            // below handles.
            BudgetHeader budgetHeader = new BudgetHeader().GetList<BudgetHeader>(new Dictionary<string, object>()
            {
                {"SdbipId", sdbipId}
            }).FirstOrDefault();

            // With no stored header, callers get a new one with an empty year collection, so they
            // can iterate its years without a null check; its ID stays 0 until it is saved.
            if (budgetHeader is null)
            {
                budgetHeader = new BudgetHeader();
                budgetHeader.BudgetYears = new DataAwareCollection<BudgetYear>();
                budgetHeader.SdbipId = sdbipId;
            }

            budgetHeader.SdbipId = sdbipId;
            return ActionResultHelpers.ReturnValid<BudgetHeader>(budgetHeader);
        }

        public override ActionResult<BudgetHeader> Delete(BudgetHeader data)
        {
            try
            {
                if (data is null)
                {
                    return ActionResultHelpers.ReturnFailedMessage<BudgetHeader>(data, "The data provided for deletion is not set. Please contact support if this error persists.");
                }

                // An ID of 0 marks a header that was never saved, so there is no row to delete.
                if (data.ID == 0)
                {
                    return ActionResultHelpers.ReturnFailedMessage<BudgetHeader>(data, "The data cannot be deleted as it was not yet saved.");
                }

                // All checks run before anything is deleted, so a blocked request leaves every
                // year and the header untouched.
                ErrorCollection errors = CanDelete(data);
                if (errors.HasErrors())
                {
                    return ActionResultHelpers.ReturnFailedErrorCollection<BudgetHeader>(data, errors);
                }

                // The years are deleted through YearService one by one before the header itself is
                // removed.
                data.LoadBudgetYears();
                foreach (BudgetYear year in data.BudgetYears)
                {
                	YearService.Delete(year);
                }

                data.Delete();

                return ActionResultHelpers.ReturnValid<BudgetHeader>(data);
            }
            catch (Exception e)
            {
                // Any exception, including one raised while deleting a year, is returned as a
                // failed result instead of being thrown.
                return ActionResultHelpers.ReturnFailedException<BudgetHeader>(data, e);
            }
        }


        public ActionResult<IEnumerable<BudgetAllocation>> GetBudgetAllocation(long budgetHeaderId)
		{
			try 
			{
				// Returns one row per budget year of the header, where Allocation is the sum of
				// FullYearAmount over that year's lines; for example, lines of 100 and 250 give
				// 350. COALESCE turns a year without lines into 0, and the LEFT JOIN keeps years
				// without a type, leaving BudgetType null.
				return ActionResultHelpers.ReturnValid<IEnumerable<BudgetAllocation>>(Core.Database.FillTable(@"select BuY.BudgetHeaderId
					, BuY.YearId
					, BT.Name AS BudgetType
					, Allocation = ( SELECT COALESCE(SUM(FullYearAmount),0) FROM _as_DORDERA_BudgetLine WHERE BudgetYearId = BuY.ID )
				from _as_DORDERA_BudgetYear BuY
				LEFT JOIN _as_DORDERA_BudgetType BT ON BuY.BudgetTypeId = BT.ID
				where BuY.BudgetHeaderId = @BudgetHeaderId", new Dictionary<string, dynamic>()
				{
					{"@BudgetHeaderId", budgetHeaderId}
				}).AsEnumerable().Select(row => {
					return new BudgetAllocation(row);
				}));
			}
			catch (Exception e)
			{
				// On failure the result carries no value, only the exception.
				return ActionResultHelpers.ReturnFailedException<IEnumerable<BudgetAllocation>>(null, e);
			}
		}

        public override ErrorCollection CanDelete(BudgetHeader data)
        {
            ErrorCollection errors = new ErrorCollection();

			// Years are loaded here as well, so CanDelete gives the same answer when called on its
			// own, without Delete.
			data.LoadBudgetYears();
			foreach (BudgetYear year in data.BudgetYears)
			{
				foreach (ErrorMessage errorMessage in YearService.CanDelete(year).Errors)
				{
					errors.Add(errorMessage);
				}
			}

            return errors;
        }

		public BudgetHeader GetByAccountName(string accountName)
		{
			if (string.IsNullOrWhiteSpace(accountName))
			{
				throw new ArgumentException("Value cannot be null or whitespace.", nameof(accountName));
			}

			// Check if an account is in the database
			if (!Core.Database.RunScalar<bool>("SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END " +
												"FROM " + new AccountExtension(Core).TableName + " " +
												"WHERE Name = @Name", new Dictionary<string, dynamic>()
												{
													{"@Name", accountName}
												}))
			{
				// Thrown when no account extension row has exactly this name, before any header
				// query runs.
				throw new ValidationException("The provided account: " + accountName + " is not found in the database");
			}
			
			BudgetHeader budget = new BudgetHeader(Core);

			DataTable budgets = Core.Database.FillTable("SELECT * FROM " + budget.TableName + "\r\n" +
														"WHERE SdbipId = ( SELECT SdbipId FROM " + new AccountExtension(Core).TableName + " WHERE Name = @AccountName)", new Dictionary<string, dynamic>()
														{
															{"@AccountName", accountName}
														});

			// Load the budget if it exists
			if (budgets.Rows.Count > 0)
			{
				// Only the first matching row is loaded into the header.
				budget.LoadFromDataRow(budgets.Rows[0], true);
			}
			else // Create an empty budget
			{
				// Without a stored header, the result is a new unsaved header that carries only
				// the account's SdbipId.
				long sdbipId = Core.Database.RunScalar<long>("SELECT SdbipId FROM " + new AccountExtension(Core).TableName + " WHERE Name = @Name", new Dictionary<string, dynamic>()
														{
															{"@Name", accountName}
														});

				budget.SdbipId = sdbipId;
			}

			return budget;
		}
    }
}
