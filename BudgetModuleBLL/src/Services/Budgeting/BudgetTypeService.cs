/*
 * Serves budget type records in sequence-number order and finds the budget types that belong to a
 * budget year or are active for a goals or header record. Reads go through the base controller or
 * through direct SQL on the shared database. Each method wraps its outcome in an ActionResult,
 * which is valid on success or carries the caught exception. The ID of the type with sequence
 * number 1 is cached in a static field that all callers share, BudgetYearService included.
 */
namespace BudgetModule.BLL.Services.Budgeting
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using Lordenix;
	using TorviVan.Controllers;
	using Models.Budgeting;
	using ElriDex.Models;
	using ElriDex.Helpers;
	using Lordenix.Helpers;
	using Lordenix.Helpers.Extentions;

	public class BudgetTypeService : BaseController<BudgetType>
	{
		public BudgetTypeService(LordenixCore core) : base(core) { }

		public override ActionResult<IEnumerable<BudgetType>> Get()
		{
			var result = base.Get();
			if (result.Valid)
			{
				// Only a valid result is reordered, so a failed result is returned unchanged and
				// is never enumerated.
				result.Data = result.Data.OrderBy(b => b.SequenseNumber);
			}

			return result;
		}

		/// <summary>
		/// A value below 1 means the ID has not been found yet, so the query runs again on each
		/// call until it yields a positive ID. After that the ID is kept for the life of the
		/// process, and later changes to the table are not picked up.
		/// </summary>
		static long firstBudgetTypeId;
		public static long GetIdOfFirstBudgetTypeInSequence(LordenixCore core)
		{
			if (firstBudgetTypeId < 1)
			{
				firstBudgetTypeId = core.Database.RunScalar<long>("SELECT ID FROM " + new BudgetType(core).TableName + " WHERE SequenseNumber = 1");
			}
			return firstBudgetTypeId;
		}

		public ActionResult<IEnumerable<BudgetType>> GetByYearId(long budgetYearId)
		{
			try
			{
				var budgetYear = new BudgetYear(Core).LoadById<BudgetYear>(budgetYearId);
				DataTable result;
				// A missing year or a zero ID falls back to a single row: the type with the lowest
				// positive sequence number. For example, types with sequences 0, 1 and 2 give the
				// type with sequence 1.
				if (budgetYear == null || budgetYearId == 0)
				{
					result = Core.Database.FillTable(@"SELECT TOP 1 * FROM " + new BudgetType(Core).TableName + @"
						WHERE SequenseNumber > 0
						ORDER BY SequenseNumber ");
				}
				else
				{
					// Lists the types of every year row that shares the given year's header and
					// goals record, not only the type of the given year. Because of the LEFT JOIN,
					// a year whose type ID matches no type still yields a row, with empty type
					// columns.
					result = Core.Database.FillTable(@"SELECT bgt.* FROM " + budgetYear.TableName + @" bgy
						LEFT JOIN " + new BudgetType(Core).TableName + @" bgt ON bgy.BudgetTypeId = bgt.ID
						WHERE bgy.BudgetHeaderId = @HeaderId AND bgy.SdbipGoalsId = @GoalsId
						ORDER BY SequenseNumber",
						new Dictionary<string, object>
						{
							{ "@HeaderId", budgetYear.BudgetHeaderId },
							{ "@GoalsId", budgetYear.SdbipGoalsId }
						});
				}

				return result.DataTableToList<BudgetType>().AsEnumerable().ReturnValid();
			}
			catch (Exception e)
			{
				return ActionResultHelpers.ReturnFailedException<IEnumerable<BudgetType>>(null, e);
			}
		}

		public ActionResult<string> GetActiveBudgetTypeNameByYearGoalsId(long sdbipGoalsId)
		{
			try
			{
				// A null scalar, which occurs when no active year row exists for the goals record,
				// becomes the text "No active budget".
				string budgetType = Core.Database.RunScalar<string>(
					@"SELECT BT.Name FROM " + new BudgetYear(Core).TableName + @" BGY
							LEFT JOIN " + new BudgetType(Core).TableName + @" BT ON BGY.BudgetTypeId = BT.ID
							WHERE BGY.SdbipGoalsId = @GoalsId AND BGY.IsActiveBudget = 1",
					new Dictionary<string, object>
					{
							{"@GoalsId", sdbipGoalsId }
					}) ?? "No active budget";

				return budgetType.ReturnValid();
			}
			catch (Exception exception)
			{
				return ActionResultHelpers.ReturnFailedException<string>("", exception);
			}
		}

		public ActionResult<DataTable> GetActiveBudgetTypeNamesByBudgetHeaderId(long budgetHeaderId)
		{
			try
			{
				// Produces one row per active budget year of the header, newest period year first.
				DataTable result = Core.Database.FillTable(
					@"SELECT BuY.YearId
					, BT.Name  AS BudgetType
				from _as_DORDERA_BudgetYear BuY
				LEFT JOIN _as_DORDERA_BudgetType BT ON BuY.BudgetTypeId = BT.ID
				where BuY.BudgetHeaderId = @BudgetHeaderId AND BuY.IsActiveBudget = 1
				ORDER BY BuY.YearId desc
				",
					new Dictionary<string, object>
					{
						{"BudgetHeaderId", budgetHeaderId }
					});

				return result.ReturnValid<DataTable>();
			}
			catch (Exception exception)
			{
				return ActionResultHelpers.ReturnFailedException<DataTable>(null, exception);
			}
		}


	}
}
