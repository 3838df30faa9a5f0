/*
 * Saves, deletes and lists budget lines. Save rejects a null line or one without an account, then
 * returns a valid result with no value, without saving, when the account belongs to a different
 * SDBIP than the line's budget year, or when the line would be a new all-zero line with no detail
 * lines. Otherwise it upserts the line on its budget year and account. Delete refuses a line whose
 * full-year amount is non-zero, and otherwise removes the line's underlying detail lines before
 * the line itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lordenix;
using ElriDex.Enums;
using Severity = ElriDex.Enums.Severity;
using ElriDex.Helpers;
using ElriDex.Models;
using ElriDex.Models.Exceptions;
using Lordenix.Helpers;
using TorviVan.Controllers;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Models.Budgeting;

namespace BudgetModule.BLL.Services.Budgeting
{
	public class BudgetLineService : BaseController<BudgetLine>
	{
		public BudgetLineService(LordenixCore core) : base(core) { }

		public override ActionResult<BudgetLine> Save(BudgetLine data)
		{
			try
			{
				if (data is null)
					return ActionResultHelpers.ReturnFailedException<BudgetLine>(data, new ArgumentNullException("data"));

				// An AccountExtensionId of zero or below means no account is linked.
				if (data.AccountExtensionId <= 0)
					return ActionResultHelpers.ReturnFailedException<BudgetLine>(data, new ValidationException("No account has been linked to this budget"));

				// Check if the accountExtensionId is valid for the selected sdbip
				if (!ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<bool>(@"
					IF ( ( SELECT SdbipId from dbo._as_DORDERA_AccountExtension WHERE ID = @accountExtensionId ) = 
						( SELECT ambh.SdbipId FROM _as_dordera_budgetheader ambh 
							LEFT JOIN dbo._as_DORDERA_BudgetYear amby ON ambh.id = amby.BudgetHeaderId 
							WHERE amby.ID = @budgetYearId
						)
					) 
					SELECT 1 
					ELSE SELECT 0", new Dictionary<string, dynamic>() {
						{"@accountExtensionId", data.AccountExtensionId},
						{ "@budgetYearId", data.BudgetYearId }
				}))
				{
					// A mismatch counts as a valid result with no value, so the caller sees
					// success while nothing is written. If either subquery finds no row, the
					// comparison is not true and this branch is taken as well.
					return ActionResultHelpers.ReturnValid<BudgetLine>(null);
				}

				if (SkipSave(data))
				{
					// Skipped lines are reported the same way as an SDBIP mismatch: valid, with no
					// value.
					return ActionResultHelpers.ReturnValid<BudgetLine>(null);
				}

				// The two column names passed here are the same pair SkipSave uses to look up an
				// existing line.
				data.Upsert(new string[] { "BudgetYearId", "AccountExtensionId" });

				return ActionResultHelpers.ReturnValid<BudgetLine>(data);
			}
			catch (Exception e)
			{
				return ActionResultHelpers.ReturnFailedException<BudgetLine>(data, e);
			}
		}

		/// <summary>
		/// Skips only a line that is new for its account and year, has all thirteen amounts at zero
		/// and has no detail lines. For example, an all-zero line with no details is skipped when
		/// nothing is stored for it, but it is saved when a stored line exists, so zeroing an
		/// existing line still reaches the database.
		/// </summary>
		private bool SkipSave(BudgetLine line)
		{
			// Check if there exists a BudgetLine with the AccountExtensionId and BudgetYearId 
			var existsWithAccountExt = new BudgetLine().GetList<BudgetLine>(new Dictionary<string, dynamic>()
			{
				{ "AccountExtensionId", line.AccountExtensionId },
				{ "BudgetYearId", line.BudgetYearId }
			}).Count > 0;

			// Check if amounts are empty which means we must skip if this is only true now
			var shouldSkip = line.FullYearAmount == 0
				&& line.JanAmount == 0
				&& line.FebAmount == 0
				&& line.MarAmount == 0
				&& line.AprAmount == 0
				&& line.MayAmount == 0
				&& line.JunAmount == 0
				&& line.JulAmount == 0
				&& line.AugAmount == 0
				&& line.SepAmount == 0
				&& line.OctAmount == 0
				&& line.NovAmount == 0
				&& line.DecAmount == 0;

			// Retrieve SupportingDocuments
			bool hasSupportingDocuments = line.BudgetLineUnderlyingDetailLines?.Any() ?? false;

			return !existsWithAccountExt && shouldSkip && !hasSupportingDocuments;
		}

		public override ActionResult<BudgetLine> Delete(BudgetLine data)
		{
			if (data is null)
			{
				// A null line gives a failed not-found result. Unlike Save, this method has no
				// try/catch, so exceptions from the deletes below reach the caller.
				return ActionResultHelpers.ReturnFailedException<BudgetLine>(data, new BudgetModuleNotFoundException(nameof(data)));
			}

			// Detail lines are loaded first so that the loop below can delete them before the line
			// itself.
			data.LoadUnderlyingBudgetLines();

			ErrorCollection errors = CanDelete(data);
			if (errors.HasErrors())
			{
				return ActionResultHelpers.ReturnFailedErrorCollection<BudgetLine>(data, errors);
			}
			
			if (data.BudgetLineUnderlyingDetailLines != null)
			{
				foreach (BudgetLineUnderlyingDetailLine item in data.BudgetLineUnderlyingDetailLines)
				{
					item.Delete();
				}
			}
			data.Delete();

			return ActionResultHelpers.ReturnValid<BudgetLine>(data);
		}

		public override ErrorCollection CanDelete(BudgetLine data)
		{
			ErrorCollection errors = new ErrorCollection();

			// Any non-zero full-year amount blocks deletion, including a negative one. Monthly
			// amounts are not checked.
			if (data.FullYearAmount != 0)
			{
				errors.Add(Severity.Error, $"BudgetLine {data.ID} has a positive budget and therefore cannot be deleted");
			}

			return errors;
		}

		public ActionResult<IEnumerable<BudgetLine>> GetBudgetLinesByYearId(long yearId)
		{
			IEnumerable<BudgetLine> lines = new BudgetLine().GetList<BudgetLine>(new System.Collections.Generic.Dictionary<string, dynamic>()
			{
				{"BudgetYearId", yearId}
			});

			// Load the total amounts in the view model
			foreach (BudgetLine line in lines)
			{
				// Totals are loaded on each line before it is returned, and an unknown year gives
				// an empty list.
				line.LoadTotalAmounts();
			}

			return ActionResultHelpers.ReturnValid<IEnumerable<BudgetLine>>(lines);
		}
	}
}
