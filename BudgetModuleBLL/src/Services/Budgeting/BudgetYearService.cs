/*
 * Manages budget years, which are records that tie a budget header, a period year, a goals record
 * and a budget type to a set of budget lines. Reads load goals info and budget lines onto the
 * years they return. A save first fills a missing goals ID from the header's SdbipId and the year.
 * A delete first gathers CanDelete errors from every line through the shared BudgetLineService,
 * then removes the lines and finally the year. GetNewBudgetYear and the lookup methods return
 * unsaved BudgetYear objects with their linking IDs filled in, which the caller must save.
 */
namespace BudgetModule.BLL.Services.Budgeting
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using Lordenix;
	using TorviVan.Controllers;
	using ElriDex.Enums;
	using Models.Budgeting;
	using ElriDex.Models;
	using ElriDex.Helpers;
	using Lordenix.Helpers;
	using Lordenix.Helpers.Extentions;
	using BudgetModule.BLL.Structs;
	using BudgetModule.BLL.Exceptions;
	using Models;
	using Helpers;
	using ElriDex.Models.Exceptions;

	public class BudgetYearService : BaseController<BudgetYear>
	{
		/// <summary>
		/// A single BudgetLineService is created in the constructor and reused by Delete and by
		/// CanDelete for each line.
		/// </summary>
		public BudgetLineService BudgetLineService { get; }

		public BudgetYearService(LordenixCore core) : base(core)
		{
			BudgetLineService = new BudgetLineService(Core);
		}

		public override ActionResult<IEnumerable<BudgetYear>> Get()
		{
			var result = base.Get();
			result.Data = result.Data.OrderBy(y => y.YearId);
			return result;
		}

		public override ActionResult<BudgetYear> Get(long id)
		{
			var result = base.Get(id);
			// Loads the goals info and budget lines so that the returned year carries its child
			// data.
			result.Data.LoadGoalsInfo();
			result.Data.LoadBudgetLines();

			return result;
		}

		public override ActionResult<BudgetYear> Save(BudgetYear data)
		{
			if (data == null)
			{
				return data.ReturnFailedException(new ArgumentNullException("data"));
			}

			// A goals ID below 1 means the link is unset, so the method looks up the goals row for
			// this year and the header's SdbipId. It reads data.BudgetHeader, so the header must
			// be reachable. When no row matches, the ID becomes 0.
			if (data.SdbipGoalsId < 1)
			{
				data.SdbipGoalsId = Convert.ToInt64(Core.Database.RunScalar("SELECT ID FROM " + new SdbipGoals(Core).TableName + " WHERE YearId = @yearId AND SdbipId = @SdbipId",
					new Dictionary<string, object>
					{
						{ "@yearId", data.YearId },
						{ "@SdbipId", data.BudgetHeader.SdbipId }
					}) ?? 0);
			}
			data.Upsert(new[] { "SdbipGoalsId", "BudgetTypeId" });
			return data.ReturnValid();
		}

		public override ActionResult<BudgetYear> Delete(BudgetYear data)
		{
			if (data == null)
			{
				return data.ReturnFailedException(new BudgetModuleNotFoundException("data"));
			}
			// Loads the lines so that the deletion loop below has them to iterate.
			data.LoadBudgetLines();

			// An error from any line aborts the delete before anything is removed. Otherwise the
			// lines are deleted one by one before their parent year.
			var check = CanDelete(data);
			if (check.HasErrors())
			{
				return data.ReturnFailedErrorCollection(check);
			}

			foreach (var line in data.BudgetLines)
			{
				BudgetLineService.Delete(line);
			}

			data.Delete();
			return data.ReturnValid();
		}

		public ActionResult<IEnumerable<ApprovedBudgets>> GetApprovedBudgets(long sdbipGoalsId)
		{
			try
			{
				
				// The filter on BT.SequenseNumber > 0 also drops years whose type ID matches no
				// type, even though the join is a LEFT JOIN. Only rows with WorkflowStatus 4 are
				// kept. The Select is deferred, so the rows are turned into ApprovedBudgets only
				// when the caller enumerates the result.
				var result = Core.Database.FillTable(@"SELECT BuY.ID, BT.Name AS BudgetType, PY.cYearDescription AS YearDescription
				FROM " + new BudgetYear().TableName + @" BuY
				LEFT JOIN _etblPeriodYear PY ON BuY.YearId = PY.idYear
				LEFT JOIN " + new BudgetType().TableName + @" BT ON BT.ID = BuY.BudgetTypeId
				WHERE SdbipGoalsId = @SdbipGoalsId AND WorkflowStatus = 4 AND BT.SequenseNumber > 0",
										new Dictionary<string, object>
										{
							{
								"@SdbipGoalsId",
								sdbipGoalsId
							}
										}).AsEnumerable().Select(row => new ApprovedBudgets(
							row.FieldOrDefault<long>("ID"),
							row.FieldOrDefault<string>("BudgetType"),
							row.FieldOrDefault<string>("YearDescription")));

				return result.ReturnValid<IEnumerable<ApprovedBudgets>>();
			}
			catch (Exception exception)
			{
				return ActionResultHelpers.ReturnFailedException<IEnumerable<ApprovedBudgets>>(null, exception);
			}
		}

		public ActionResult<DataTable> GetBudgetsWithApprovalStatus(long sdbipId)
		{
			try
			{
				// BudgetKey joins the header, year and type IDs with dashes. For example, header
				// 12, year 2 and type 3 give "12-2-3". The years are filtered by Sdbip through the
				// goals join.
				var result = Core.Database.FillTable(@"SELECT BuY.ID
						, BT.Name AS BudgetType
						, CAST(BuY.BudgetHeaderId AS varchar(6)) + '-' + CAST(BuY.YearId AS varchar(6)) + '-' + CAST(BuY.BudgetTypeId AS varchar(6)) AS BudgetKey
						, PY.idYear AS YearId
						, PY.cYearDescription AS YearDescription
						, BuY.WorkflowStatus
						, PY.dYearStartDate AS PeriodStart
					FROM " + new BudgetYear().TableName + @" BuY
					LEFT JOIN _etblPeriodYear PY ON BuY.YearId = PY.idYear
					LEFT JOIN " + new BudgetType().TableName + @" BT ON BT.ID = BuY.BudgetTypeId
					LEFT JOIN " + new SdbipGoals().TableName + @" SG ON SG.ID = BuY.SdbipGoalsId
					WHERE SdbipId = @SdbipId AND BT.SequenseNumber > 0",
					new Dictionary<string, object>
					{
						{ "@SdbipId", sdbipId }
					});

				return result.ReturnValid<DataTable>();
			}
			catch (Exception exception)
			{
				return ActionResultHelpers.ReturnFailedException<DataTable>(null, exception);
			}
		}

		/// <summary>
		/// Pools the delete errors of every budget line of the year. An empty collection means the
		/// year can be deleted.
		/// </summary>
		public override ErrorCollection CanDelete(BudgetYear data)
		{
			var errors = new ErrorCollection();

			data.LoadBudgetLines();

			foreach (var line in data.BudgetLines)
			{
				foreach (var error in BudgetLineService.CanDelete(line).Errors)
				{
					errors.Add(error);
				}
			}

			return errors;
		}

		public ActionResult<IEnumerable<BudgetYear>> GetBudgetYearsByHeaderId(long headerId)
		{
			// Returns all years of the header, ordered by period year, each with its goals info
			// and budget lines loaded.
			var years = new BudgetYear().GetList<BudgetYear>(new Dictionary<string, object>
			{
				{ "BudgetHeaderId", headerId }
			}).OrderBy(y => y.YearId);
			foreach (var year in years)
			{
				year.LoadGoalsInfo();
				year.LoadBudgetLines();
			}

			return years.ReturnValid<IEnumerable<BudgetYear>>();
		}

		public ActionResult<BudgetYear> GetBudgetYear(long headerId, int yearId, long budgetTypeId)
		{
			// A year ID below 1 is replaced by the current budget year read from the municipal
			// settings.
			if (yearId < 1)
			{
				var settings = new MunicipalSettings(Core);
				settings.Load();
				yearId = settings.CurrentBudgetYear;
			}
		
			BudgetYear year;
			// The lookup narrows in order. With a type ID it matches that exact type; without one
			// it takes the active budget. If that finds nothing, it takes any year of the header
			// and period year. If that also fails, it builds a new year. For example, header 5,
			// year 0 and type 0 use the settings year, then look for the active row, then for any
			// row.
			if (budgetTypeId > 0)
			{
				year = new BudgetYear(Core).GetList<BudgetYear>(new Dictionary<string, object>
			{
				{ "BudgetHeaderId", headerId },
				{ "YearId", yearId },
				{ "BudgetTypeId", budgetTypeId}
			}).FirstOrDefault();
			}
			else
			{
				year = new BudgetYear(Core).GetList<BudgetYear>(new Dictionary<string, object>
			{
				{ "BudgetHeaderId", headerId },
				{ "YearId", yearId },
				{ "IsActiveBudget", true}
			}).FirstOrDefault();
			}


			if (year == null)
			{
				year = new BudgetYear(Core).GetList<BudgetYear>(new Dictionary<string, object>
				{
					{ "BudgetHeaderId", headerId },
					{ "YearId", yearId }
				}).FirstOrDefault();
			}

			if (year != null)
			{
				year.LoadGoalsInfo();
				year.LoadBudgetLines();
			}
			else
			{
				// The new year is not saved and has no goals info or lines loaded. Its type is the
				// cached first-in-sequence type.
				year = new BudgetYear();
				year.BudgetHeaderId = headerId;
				year.YearId = yearId;
				year.BudgetTypeId = BudgetTypeService.GetIdOfFirstBudgetTypeInSequence(Core);
			}



			return year.ReturnValid();
		}

		public ActionResult<BudgetYear> GetNewBudgetYear(long yearId)
		{
			// The yearId parameter is a BudgetYear record ID, not a period year ID.
			var originalBudgetYear = new BudgetYear(Core).LoadById<BudgetYear>(yearId);
			if (originalBudgetYear == null)
			{
				return originalBudgetYear.ReturnFailedException(
					new ValidationException("You must first save the current budget year before you can start a new one."));
			}

			// Get last BUdgetYear
			var newYear = new BudgetYear(Core).LoadById<BudgetYear>(Core.Database.RunScalar<long>("SELECT TOP 1 bgy.ID FROM " + originalBudgetYear.TableName + @" bgy
					LEFT JOIN " + new BudgetType(Core).TableName + @" bgt ON bgy.BudgetTypeId = bgt.ID
					WHERE bgy.BudgetHeaderId = @HeaderId AND bgy.SdbipGoalsId = @GoalsId
					ORDER BY SequenseNumber DESC",
					new Dictionary<string, object>
					{
						{ "@HeaderId", originalBudgetYear.BudgetHeaderId },
						{ "@GoalsId", originalBudgetYear.SdbipGoalsId }
					}));
			//get the budget years BuDGET LINE
			newYear.LoadBudgetLines();

			// newYear is the year with the highest type sequence that shares the header and goals
			// record of the given year, not necessarily the given year itself. Resetting the IDs,
			// clearing the parent links and resetting the amounts makes its lines and underlying
			// lines save as new rows.
			foreach (var line in newYear.BudgetLines)
			{
				foreach (var underlying in line.BudgetLineUnderlyingDetailLines)
				{
					underlying.ResetId();
					underlying.BudgetLineId = 0;
				}
				line.ResetId();
				line.ResetBudgetAmounts();
				line.BudgetYearId = 0;
			}
			newYear.ResetId();
			newYear.WorkflowStatus = WorkflowStatus.Draft;

			var prevBudgetType = new BudgetType(Core).LoadById<BudgetType>(newYear.BudgetTypeId);
			// A positive sequence moves to the next sequential type through BudgetHelper. A
			// sequence of 0 or less restarts at the type whose sequence number is 1. For example,
			// a previous type with sequence 2 moves on to the helper's next type, while one with
			// sequence 0 goes to sequence 1.
			if (prevBudgetType.SequenseNumber > 0)
			{
				//set the version name
				newYear.BudgetTypeId = new BudgetHelper(Core).GetNextSequentialBudgetType(prevBudgetType).ID;
			}
			else
			{
				newYear.BudgetTypeId = new BudgetType(Core).GetList<BudgetType>(
						new Dictionary<string, object> { { "SequenseNumber", 1 } })
					.FirstOrDefault()
					.ID;
			}

			// The copy starts as an inactive draft with no ID, so it exists only after the caller
			// saves it.
			newYear.IsActiveBudget = false;
			newYear.LoadGoalsInfo();
			return newYear.ReturnValid();
		}

		/// <summary>
		/// Gets the budget year by year account and budget type.
		/// </summary>
		/// <remarks>
		/// If a budget year record could not be found, one will still be returned but with all the
		/// appropriate IDs populated.
		/// </remarks>
		/// <param name="periodYearId">The period year id.</param>
		/// <param name="budgetTypeId">The budget type id.</param>
		/// <param name="accountName">Name of the account.</param>
		/// <returns></returns>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// periodYearId
		/// or
		/// budgetTypeId
		/// </exception>
		/// <exception cref="System.ArgumentException">Value cannot be null or whitespace.;accountName</exception>
		/// <exception cref="ValidationException">
		/// The provided accountName: " + accountName + " is not found in the database
		/// or
		/// The provided periodYearId: " + periodYearId + " is not linked to a year in the database
		/// or
		/// The provided budgetTypeId: " + budgetTypeId + " is not linked to a budget type in the database
		/// </exception>
		public BudgetYear GetBudgetYearByYearAccountAndBudgetType(int periodYearId, long budgetTypeId, string accountName)
		{
			// Arguments are checked first. Then each of the year, the budget type and the account
			// is confirmed with its own count query before the main lookup runs, and any missing
			// one throws a ValidationException.
			if (periodYearId <= 0)
			{
				throw new ArgumentOutOfRangeException("periodYearId");
			}

			if (budgetTypeId <= 0)
			{
				throw new ArgumentOutOfRangeException("budgetTypeId");
			}

			if (string.IsNullOrWhiteSpace(accountName))
			{
				throw new ArgumentException("Value cannot be null or whitespace.", "accountName");
			}

			// Check that the year exists. No point in looking if it doesn't.
			if (!Core.Database.RunScalar<bool>(@"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END FROM _etblPeriodYear WHERE idYear = @idYear"
				, new Dictionary<string, object>
				{
					{ "@idYear", periodYearId }
				}))
			{
				throw new ValidationException($"The provided periodYearId: {periodYearId} is not linked to a year in the database");
			}

			// Check that the budget type exists. No point in looking if it doesn't.
			if (!Core.Database.RunScalar<bool>(@"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END FROM " + new BudgetType(Core).TableName + @" WHERE ID = @id"
				, new Dictionary<string, object>
				{
					{ "@id", budgetTypeId }
				}))
			{
				throw new ValidationException($"The provided budgetTypeId: {budgetTypeId } is not linked to a budget type in the database");
			}

			// Check that the account exists. No point in looking if it doesn't.
			if (!Core.Database.RunScalar<bool>(@"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END FROM " + new AccountExtension(Core).TableName + " WHERE Name = @Name"
				, new Dictionary<string, object>
				{
					{ "@Name", accountName }
				}))
			{
				throw new ValidationException($"The provided account: " + accountName + " is not found in the database");
			}

			// The Sdbip is found through the account extension's Name. SQL Server raises an error
			// if more than one extension row has that name.
			var result = Core.Database.FillTable(@"SELECT BUY.* FROM _as_DORDERA_BudgetYear BUY
LEFT JOIN _as_DORDERA_SdbipGoals SG ON BUY.SdbipGoalsId = SG.ID
WHERE SG.SdbipId = ( SELECT SdbipId FROM _as_DORDERA_AccountExtension WHERE Name = @AccountName)
AND BUY.YearId = @YearId
AND BUY.BudgetTypeId = @BudgetTypeId", new Dictionary<string, object>
			{
				{ "@AccountName", accountName },
				{ "@YearId", periodYearId },
				{ "@BudgetTypeId", budgetTypeId }
			});

			var budgetYear = new BudgetYear(Core);
			// Only exactly one matching row is loaded. Zero rows or several rows both produce an
			// unsaved year whose header and goals IDs come from lookups by account name.
			if (result.Rows.Count == 1)
			{
				budgetYear.LoadFromDataRow(result.Rows[0], true);
			}
			else
			{
				var sdbipGoal = new SdbipGoalsService(Core).GetByAccountNameAndYear(periodYearId, accountName);
				var header = new BudgetHeaderService(Core).GetByAccountName(accountName);
				budgetYear.BudgetHeaderId = header.ID;
				budgetYear.SdbipGoalsId = sdbipGoal.ID;
				budgetYear.BudgetTypeId = budgetTypeId;
				budgetYear.YearId = periodYearId;
			}

			return budgetYear;
		}
	}
}
