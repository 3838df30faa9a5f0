/*
 * Saves underlying detail lines of a budget line so that no two lines under the same budget line
 * share a description, and lists the detail lines of one budget line.
 */
using System;
using System.Collections.Generic;
using Lordenix;
using TorviVan.Controllers;
using ElriDex.Models;
using BudgetModule.BLL.Models.Budgeting;
using ElriDex.Helpers;

namespace BudgetModule.BLL.Services.Budgeting
{
	public class BudgetUnderlyingDetailLineService : BaseController<BudgetLineUnderlyingDetailLine>
	{
		/// <summary>
		/// The lock is static, so the duplicate count and the save run as one step across every
		/// instance in the process.
		/// </summary>
		private static readonly object saveLock = new object();

		public BudgetUnderlyingDetailLineService(LordenixCore core) : base(core)
		{
		}

		public override ActionResult<BudgetLineUnderlyingDetailLine> Save(BudgetLineUnderlyingDetailLine data)
		{
			if (data == null)
			{
				return data.ReturnFailedException(new ArgumentNullException("data"));
			}

			lock (saveLock)
			{
				// Check for duplicates
				int same = Core.Database.RunScalar<int>(
						@"SELECT COUNT(*) FROM " + new BudgetLineUnderlyingDetailLine().TableName + @"
				WHERE BudgetLineId = @BudgetLineId
				AND [Description] = @Description
				AND ID <> @ID",
				new Dictionary<string, object>
				{
					{ "@BudgetLineId", data.BudgetLineId },
					{ "@Description", data.Description },
					{ "@ID", data.ID }
				});

				if (same <= 0)
				{
					// No duplicates, save the object
					data.Save(false);
				}
			}

			return data.ReturnValid();
		}

		public ActionResult<IEnumerable<BudgetLineUnderlyingDetailLine>> GetBudgetUnderlyingLinesByLineId(long lineId)
		{
			return new BudgetLineUnderlyingDetailLine(Core).GetList<BudgetLineUnderlyingDetailLine>(
				new Dictionary<string, object>
				{
					{ "BudgetLineId", lineId }
				}).ReturnValid<IEnumerable<BudgetLineUnderlyingDetailLine>>();
		}
	}
}
