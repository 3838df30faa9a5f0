/*
 * Builds the editable budget view for a header and summarises budget status per budget type for a
 * year. LoadBudgetYears yields the stored years for each SDBIP goal, or one unsaved placeholder
 * year where a goal has none. LoadBudgetLines then gives each year one line per account extension
 * of the header's SDBIP, again adding placeholders, and attaches detail lines and totals. Both
 * loaders replace the collection they fill, so stored years or lines that match no goal or account
 * are left out. GetBudgetTypeStatus runs one query per budget type and turns its rows into a
 * status with HTML messages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lordenix;
using Lordenix.DataAwareObject;
using BudgetModule.BLL.Enums;
using ElriDex.Models;
using BudgetModule.BLL.Models.Budgeting;
using Lordenix.Helpers.Extentions;
using static Lordenix.Helpers.ModelCoreProviderHelper;
using BudgetModule.BLL.Models;

namespace BudgetModule.BLL.Services.Budgeting
{
	public class BudgetingService
	{
		private readonly LordenixCore Core;

		public BudgetingService(LordenixCore core)
		{
			Core = core;
		}

		public void LoadBudgetYears(BudgetHeader budgetHeader)
		{
			// Stored years are loaded first so that each goal can be matched to its existing years
			// before any placeholder is made.
			budgetHeader.LoadBudgetYears();

			IEnumerable<SdbipGoals> sdbipGoals = new SdbipService(Core).GetSdbipGoals(budgetHeader.Sdbip);

			DataAwareCollection<BudgetYear> years = new DataAwareCollection<BudgetYear>();
			foreach (SdbipGoals goal in sdbipGoals)
			{
				// Every stored year for a goal is kept, so one goal can add several years.
				List<BudgetYear> currentYears = budgetHeader.BudgetYears.Where(y => y.SdbipGoalsId == goal.ID).ToList();
				if (!currentYears.Any())
				{
					// The placeholder links back to the header because LoadBudgetLines reads
					// year.BudgetHeader.SdbipId.
					currentYears = new List<BudgetYear> { new BudgetYear { SdbipGoalsId = goal.ID, BudgetHeader = budgetHeader } };
				}

				foreach (BudgetYear currentYear in currentYears)
				{
					currentYear.LoadGoalsInfo();
					
					years.Add(currentYear);
				}
			}

			// Lines are loaded only after the full year list is built, so placeholders get lines
			// too.
			foreach (BudgetYear year in years)
			{
				LoadBudgetLines(year);
			}

			// Stored years whose goal is not among the SDBIP goals are not in this list and drop
			// out of the header.
			budgetHeader.BudgetYears = years;
		}

		public void LoadBudgetLines(BudgetYear year)
		{
			AccountExtension acountExtension = new AccountExtension(Core);

			// Only accounts of the header's SDBIP become lines, so a year ends up with exactly as
			// many lines as there are accounts.
			DataAwareCollection<AccountExtension> accountExtensions = acountExtension.GetList<AccountExtension>(new Dictionary<string, dynamic>()
			{
				{ "SdbipId", year.BudgetHeader.SdbipId }
			});

			year.LoadBudgetLines();

			DataAwareCollection<BudgetLine> results = new DataAwareCollection<BudgetLine>();
			foreach (AccountExtension acc in accountExtensions)
			{
				// When several stored lines share an account, only the first is kept.
				BudgetLine budgetLine = year.BudgetLines.FirstOrDefault(l => l.AccountExtensionId == acc.ID);

				if (budgetLine is null)
				{
					budgetLine = new BudgetLine();
					budgetLine.AccountExtensionId = acc.ID;
					// New placeholder lines start marked as AmountMatches.
					budgetLine.AmountMatch = BudgetLine.Amountmatch.AmountMatches;
				}

				// For an unsaved placeholder, GetDetailLines returns an empty collection without
				// querying.
				budgetLine.BudgetLineUnderlyingDetailLines = GetDetailLines(budgetLine);
				budgetLine.LoadTotalAmounts();
				results.Add(budgetLine);
			}

			year.BudgetLines = results;
		}

		public DataAwareCollection<BudgetLineUnderlyingDetailLine> GetDetailLines(BudgetLine line)
		{
			// A budget line that is not saved yet has no detail lines
			if (line.ID == 0)
			{
				// An ID of 0 means the line was never saved, so the query is skipped and an empty
				// collection is returned.
				return new DataAwareCollection<BudgetLineUnderlyingDetailLine>();
			}

			return new BudgetLineUnderlyingDetailLine().GetList<BudgetLineUnderlyingDetailLine>(new Dictionary<string, dynamic>()
			{
				{ "BudgetLineId", line.ID }
			});
		}


		public IEnumerable<BudgetTypeStatusModel> GetBudgetTypeStatus(long yearId)
		{
			DataAwareCollection<BudgetType> types = new BudgetType().GetList<BudgetType>();
			List<BudgetTypeStatusModel> statusModel = new List<BudgetTypeStatusModel>();

			foreach (BudgetType budgetType in types)
			{
				// Each type starts as Okay and inactive, and counts as an outer year when its
				// SequenseNumber is below 1.
				BudgetTypeStatusModel budgetStatus = new BudgetTypeStatusModel
				{
					YearId = yearId,
					BudgetTypeId = budgetType.ID,
					BudgetTypeName = budgetType.Name,
					Status = Enums.Enums.BudgetTypeStatus.Okay,
					IsActive = false,
					BudgetTypeIsOuterYear = budgetType.SequenseNumber < 1
				};

				// Returns one row per budget year of this type whose goal is in the given year.
				// AllAccountsCreated is 1 when every account of the SDBIP has Status 4.
				// PreviousBudgetApproved is 1 for sequence 1; otherwise it is 1 when no year of
				// the same goal and header, under the type with the previous sequence number, has
				// a WorkflowStatus other than 4 (a null status counts as 1). For example, a
				// sequence 3 type checks the sequence 2 years. When no type has the previous
				// number, nothing matches and the flag is 1.
				DataTable budgets = Core.Database.FillTable(@"DECLARE @BudgetSequenceNumber INT = ( SELECT SequenseNumber FROM _as_DORDERA_BudgetType WHERE ID = @BudgetTypeId )

SELECT s.Code as SdbipCode
	, s.ID as SdbipId
	, y.ID as BudgetYearId
	, AllAccountsCreated = CASE
		WHEN NOT EXISTS ( SELECT * 
			FROM _as_DORDERA_AccountExtension AE
			WHERE AE.SdbipId = S.ID AND Status != 4
		)
		THEN 1
		ELSE 0
	END
	, PreviousBudgetApproved = CASE
		WHEN @BudgetSequenceNumber = 1
		THEN 1 -- Draft Budgets are the first budget
		ELSE 
			CASE
				WHEN NOT EXISTS (
					SELECT * FROM _as_DORDERA_BudgetYear
					WHERE SdbipGoalsId = G.ID 
						AND BudgetTypeId = ( SELECT ID FROM _as_DORDERA_BudgetType WHERE SequenseNumber = (@BudgetSequenceNumber - 1) )
						AND BudgetHeaderId = Y.BudgetHeaderId
						AND COALESCE(WorkflowStatus, 1) != 4 -- Find budget years with previous type that are not approved
				)
				THEN 1
				ELSE 0
			END
		END
	, *
FROM _as_DORDERA_BudgetYear y
LEFT JOIN _as_DORDERA_SdbipGoals g ON y.SdbipGoalsId = g.ID
LEFT JOIN _as_DORDERA_Sdbip s ON g.SdbipId = s.ID
WHERE g.YearId = @Year AND y.BudgetTypeId = @BudgetTypeId", new Dictionary<string, dynamic>
				{
					{"@Year", yearId},
					{"@BudgetTypeId", budgetType.ID},
				});

				// Without rows the type is marked NoBudgetFound and UpdateStatusModel is not
				// called.
				if (budgets.Rows.Count < 1) // No budgets found at all
				{
					budgetStatus.Status = Enums.Enums.BudgetTypeStatus.NoBudgetFound;
					statusModel.Add(budgetStatus);
					continue;
				}

				UpdateStatusModel(budgets, budgetStatus);

				statusModel.Add(budgetStatus);
			}

			return statusModel;
		}

		private void UpdateStatusModel(DataTable budgets, BudgetTypeStatusModel statusModel)
		{
			// Check if budget is approved
			if (budgets.AsEnumerable().Where(row => row.FieldOrDefault<int>("WorkflowStatus") == (int)ElriDex.Enums.WorkflowStatus.Approved).Count() == budgets.Rows.Count)
			{
				statusModel.Status = Enums.Enums.BudgetTypeStatus.Approved;
			}

			// There were errors or warnings
			else
			{
				UpdateUnapprovedStatusModel(statusModel, budgets);
			}

			// Check if budget is active
			if (budgets.AsEnumerable().Where(row => row.FieldOrDefault<int>("IsActiveBudget") == 1).Count() == budgets.Rows.Count)
			{
				statusModel.IsActive = true;
			}
		}

		/// <summary>
		/// The checks run in order and each later match overwrites Status, so Error wins over
		/// Warning, while messages from every check add up. For example, one rejected row plus one
		/// row missing accounts gives Error with two messages. Rows whose workflow status is
		/// neither Rejected nor Pending, with both flags set, leave the status Okay.
		/// </summary>
		private void UpdateUnapprovedStatusModel(BudgetTypeStatusModel statusModel, DataTable budgets)
		{
			// Look for budgets that are rejected
			var rejectedBudgets = budgets.AsEnumerable().Where(row => row.FieldOrDefault<int>("WorkflowStatus") == (int)ElriDex.Enums.WorkflowStatus.Rejected);
			if (rejectedBudgets.Any())
			{
				statusModel.Status = Enums.Enums.BudgetTypeStatus.Warning;
				foreach (var budget in rejectedBudgets)
				{
					statusModel.StatusMessages.Add("Budget for SDBIP: <strong>" + budget.FieldOrDefault<string>("SdbipCode") + "</strong> has been rejected");
				}
			}

			// Look for budgets that haven't been approved yet
			var pendingApprovalBudgets = budgets.AsEnumerable().Where(row => row.FieldOrDefault<int>("WorkflowStatus") == (int)ElriDex.Enums.WorkflowStatus.Pending);
			if (pendingApprovalBudgets.Any())
			{
				statusModel.Status = Enums.Enums.BudgetTypeStatus.Warning;
				foreach (var budget in pendingApprovalBudgets)
				{
					statusModel.StatusMessages.Add("Budget for SDBIP: <strong>" + budget.FieldOrDefault<string>("SdbipCode") + "</strong> is still pending for approval");
				}
			}

			// Look for budgets that don't have all accounts created
			var accountsNotCreated = budgets.AsEnumerable().Where(row => !row.FieldOrDefault<bool>("AllAccountsCreated"));
			if (accountsNotCreated.Any())
			{
				statusModel.Status = Enums.Enums.BudgetTypeStatus.Error;
				foreach (var budget in accountsNotCreated)
				{
					statusModel.StatusMessages.Add("Budget for SDBIP: <strong>" + budget.FieldOrDefault<string>("SdbipCode") + "</strong> contained an error: not all accounts have been created!");
				}
			}

			// Look for budgets with a previous budget not approved
			var previousBudgetNotApproved = budgets.AsEnumerable().Where(row => !row.FieldOrDefault<bool>("PreviousBudgetApproved"));
			if (previousBudgetNotApproved.Any())
			{
				statusModel.Status = Enums.Enums.BudgetTypeStatus.Error;
				foreach (var budget in previousBudgetNotApproved)
				{
					statusModel.StatusMessages.Add("Budget for SDBIP: <strong>" + budget.FieldOrDefault<string>("SdbipCode") + "</strong> contained an error: the previous budget has not yet been approved!");
				}
			}
		}
	}
}
