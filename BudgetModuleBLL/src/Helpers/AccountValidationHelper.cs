/*
 * Checks each budget account's segment codes against the business rules enabled in the database
 * and returns one readable message for each rule the account breaks. ValidateAccounts and
 * ValidateAccountExtensionAllVersions each gather six segments (project, item, function, costing,
 * regional, fund) and pass them to ValidateAll. ValidateAll loads the enabled rules and sends each
 * one to a private check. Each check compares fixed leading characters of the segments'
 * AccountNumber values and appends the rule's description when the rule is broken.
 * InitializeValidationRules adds rows to the rule table for enum values it lacks, and one
 * description switch serves both that seeding and the reported messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lordenix;
using BudgetModule.BLL.Models.Budgeting;

namespace BudgetModule.BLL.Helpers
{
	using Enums = BudgetModule.BLL.Enums.Enums;

	public class AccountValidationHelper
	{
		/// <summary>
		/// Shared with the settings, the segment helper, the rule model and the database, so every
		/// part of this helper reads the same context.
		/// </summary>
		private readonly LordenixCore Core;
		private readonly SegmentHelper segmentHelper;

		public AccountValidationHelper(LordenixCore core)
		{
			Core = core;
			// Built once per helper and reused to turn segment names such as "Project" into
			// segment numbers.
			segmentHelper = new SegmentHelper(Core);
		}

		/// <summary>
		/// Returns the same sequence it was given, after changing each account's ValidationMessages
		/// in place. Settings are loaded again on every call. When the ValidateAccounts setting is
		/// off, the accounts come back untouched and keep whatever messages they already had.
		/// </summary>
		public IEnumerable<AccountExtension> ValidateAccounts(IEnumerable<AccountExtension> accounts)
		{
			var settings = new Models.Settings(Core);
			settings.Load();

			if (!settings.ValidateAccounts)
			{
				return accounts;
			}

			foreach (var account in accounts)
			{
				SegmentModel itemSegment = null, projectSegment = null, functionSegment = null, costingSegment = null, regionalSegment = null, fundingSegment = null;

				// A segment already set on the account is used first; only a null one is looked up
				// by segment name. The slots map as follows: Segment0 is project, Segment1 is
				// item, Segment2 is fund, Segment3 is function, Segment4 is regional and Segment5
				// is costing.
				projectSegment = account.Segment0 ?? segmentHelper.GetSegmentFromAccount(segmentHelper.FindSegmentNumber("Project"), account);
				itemSegment = account.Segment1 ?? segmentHelper.GetSegmentFromAccount(segmentHelper.FindSegmentNumber("Item"), account);
				functionSegment = account.Segment3 ?? segmentHelper.GetSegmentFromAccount(segmentHelper.FindSegmentNumber("Function"), account);
				costingSegment = account.Segment5 ?? segmentHelper.GetSegmentFromAccount(segmentHelper.FindSegmentNumber("Costing"), account);
				regionalSegment = account.Segment4 ?? segmentHelper.GetSegmentFromAccount(segmentHelper.FindSegmentNumber("Regional"), account);
				fundingSegment = account.Segment2 ?? segmentHelper.GetSegmentFromAccount(segmentHelper.FindSegmentNumber("Fund"), account);
				// Replaces any earlier messages rather than adding to them. Because ValidateAll
				// reads the rule table on each call, the database is queried once per account.
				account.ValidationMessages = ValidateAll(projectSegment, itemSegment, functionSegment, costingSegment, regionalSegment, fundingSegment);
			}

			return accounts;
		}

		/// <summary>
		/// Takes its segments from the record by segment number. Unlike ValidateAccounts, it does
		/// not check the ValidateAccounts setting, so the enabled rules run on every call. Returns
		/// an empty list when no rule is broken.
		/// </summary>
		public List<string> ValidateAccountExtensionAllVersions(AccountExtensionAllVersions accountExtensionAllVersions)
		{
			var projectSegment = accountExtensionAllVersions.GetSegmentModel(segmentHelper.FindSegmentNumber("Project"));
			var itemSegment = accountExtensionAllVersions.GetSegmentModel(segmentHelper.FindSegmentNumber("Item"));
			var functionSegment = accountExtensionAllVersions.GetSegmentModel(segmentHelper.FindSegmentNumber("Function"));
			var costingSegment = accountExtensionAllVersions.GetSegmentModel(segmentHelper.FindSegmentNumber("Costing"));
			var regionalSegment = accountExtensionAllVersions.GetSegmentModel(segmentHelper.FindSegmentNumber("Regional"));
			var fundingSegment = accountExtensionAllVersions.GetSegmentModel(segmentHelper.FindSegmentNumber("Fund"));

			return ValidateAll(projectSegment, itemSegment, functionSegment, costingSegment, regionalSegment, fundingSegment);
		}

		public void InitializeValidationRules()
		{
			// Seeding relies on the rule enum being numbered 1..N and on rows being added in that
			// order, so the row count tells which values are already stored.
			var maximumRule = Enum.GetValues(typeof(Enums.ValidationRule)).Cast<int>().Max();
			var existingRuleCount = Core.Database.RunScalar<int>("SELECT COUNT(*) FROM " + new Models.ValidationRule(Core).TableName);

			if (existingRuleCount != maximumRule)
			{
				// For example, if the highest enum value is 14 and the table holds 10 rows, rules
				// 11 through 14 are created. If the count is already at or above the maximum,
				// nothing is added.
				for (int i = existingRuleCount + 1; i <= maximumRule; i++)
				{
					CreateNewValidationRule((Enums.ValidationRule)i);
				}
			}


		}

		/// <summary>
		/// Applies only to projects starting "PC". Items starting "IA" pass, and so do items whose
		/// first 11 characters are exactly IL001006011 or IL001006006; any other item adds the
		/// message. An item that is neither IA-prefixed nor at least 11 characters long makes
		/// Substring throw ArgumentOutOfRangeException.
		/// </summary>
		private void ValidateCapitalProjectsCanOnlyHaveItemAssetsPayablesAccrualsAndRetentions(List<string> validationMessages, SegmentModel project, SegmentModel item, string description)
		{
			if (project.AccountNumber.Substring(0, 2) != "PC")
			{
				return;
			}

			if (item.AccountNumber.Substring(0, 2) == "IA" || item.AccountNumber.Substring(0, 11) == "IL001006011" || item.AccountNumber.Substring(0, 11) == "IL001006006")
			{
				return;
			}

			validationMessages.Add(description);
		}

		/// <summary>
		/// Applies only to projects starting "PO" and flags items starting IA002 or IL001.
		/// ValidateAll skips this check for the PO003057, PO003058 and PO003059 projects.
		/// </summary>
		private void ValidateOperationProjectsCannotHaveItemNonCurrentAssetsAndCurrentLiability(List<string> validationMessages, SegmentModel project, SegmentModel item, string description)
		{
			if (project.AccountNumber.Substring(0, 2) != "PO")
			{
				return;
			}

			if (item.AccountNumber.Substring(0, 5) == "IA002" || item.AccountNumber.Substring(0, 5) == "IL001")
			{
				validationMessages.Add(description);
				return;
			}
		}

		/// <summary>
		/// Only those three 8-character project codes are checked. The item must start with "IR" or
		/// be IA001010 or IA001004; anything else, for example IE002001, adds the message.
		/// </summary>
		private void ValidateCostOfFreeAndRevCostOfFreeAndPropRebCanOnlyHaveItemRevenue(List<string> validationMessages, SegmentModel project, SegmentModel item, string description)
		{
			if (project.AccountNumber.Substring(0, 8) != "PO003057" && project.AccountNumber.Substring(0, 8) != "PO003058" && project.AccountNumber.Substring(0, 8) != "PO003059")
			{
				return;
			}

			if (item.AccountNumber.Substring(0, 2) != "IR" && item.AccountNumber.Substring(0, 8) != "IA001010" && item.AccountNumber.Substring(0, 8) != "IA001004")
			{
				validationMessages.Add(description);
			}
		}

		/// <summary>
		/// For "PD" projects, items are accepted in stages. First, every IL, IZ and IR item passes.
		/// Next, IA001, IE018 and IA002011 pass. Last, an IA002 item passes only if its SCOAAccount
		/// text contains one of the listed phrases. Everything else is flagged, such as any other
		/// IE item.
		/// </summary>
		private void ValidateDefProjectMayOnlyHaveItemsLiabilitiesGainsLossesRevenue(List<string> validationMessages, SegmentModel project, SegmentModel item, string description)
		{
			if (project.AccountNumber.Substring(0, 2) != "PD")
			{
				return;
			}

			if(item.AccountNumber.Substring(0, 2) == "IL" || item.AccountNumber.Substring(0, 2) == "IZ" || item.AccountNumber.Substring(0, 2) == "IR")
			{
				return;
			}

			if (item.AccountNumber.Substring(0, 5) == "IA001" || item.AccountNumber.Substring(0, 5) == "IE018" || item.AccountNumber.Substring(0, 8) == "IA002011")
			{
				return;
			}

			// Matched with string.Contains, which is an ordinal, case-sensitive substring test. A
			// SCOAAccount containing "Investments" therefore passes, but one containing
			// "investments" does not.
			string[] allowedNonCurrentAssets = { "Accumulated Depreciation", "Opening Balance", "Operating Lease Receivable", "Non-Current Receivables from Non-Exchange Transactions",
				"Trade and Other Receivables from Exchange Transactions", "Intercompany/Parent-subsidiary Transactions", "Defined Benefit Asset", "Deferred Tax Assets",
				"Investment in Associate", "Investment in Joint Venture", "Investments", "Investment in Subsidiary"};

			if (item.AccountNumber.Substring(0, 5) == "IA002" && allowedNonCurrentAssets.Any(item.SCOAAccount.Contains))
			{
				return;
			}

			validationMessages.Add(description);
		}

		/// <summary>
		/// Only IE008 items are checked, and they pass only when the function starts with FX004.
		/// </summary>
		private void ValidateRemunerationOfCouncillorsNotAgainstMayorAndCouncil(List<string> validationMessages, SegmentModel item, SegmentModel function, string description)
		{
			if (item.AccountNumber.Substring(0, 5) != "IE008")
			{
				return;
			}

			if (function.AccountNumber.Substring(0, 5) == "FX004")
			{
				return;
			}

			validationMessages.Add(description);
		}

		/// <summary>
		/// An IE002001 item needs a function whose first 11 characters are FX002001001 or
		/// FX002002001.
		/// </summary>
		private void ValidateBulkPurchaseElectricityMustUseElectricity(List<string> validationMessages, SegmentModel item, SegmentModel function, string description)
		{
			if (item.AccountNumber.Substring(0, 8) != "IE002001")
			{
				return;
			}

			if (function.AccountNumber.Substring(0, 11) == "FX002001001" || function.AccountNumber.Substring(0, 11) == "FX002002001")
			{
				return;
			}

			validationMessages.Add(description);
		}

		private void ValidateBulkPurchaseWaterMustUseWater(List<string> validationMessages, SegmentModel item, SegmentModel function, string description)
		{
			if (item.AccountNumber.Substring(0, 8) != "IE002002")
			{
				return;
			}

			if (function.AccountNumber.Substring(0, 11) == "FX016001002" || function.AccountNumber.Substring(0, 11) == "FX016002002")
			{
				return;
			}

			validationMessages.Add(description);
		}

		/// <summary>
		/// Uses the same two water function codes as the bulk water rule, but applies them to the
		/// IE007004 item.
		/// </summary>
		private void ValidateInventoryConsumedWaterMustUseWater(List<string> validationMessages, SegmentModel item, SegmentModel function, string description)
		{
			if (item.AccountNumber.Substring(0, 8) != "IE007004")
			{
				return;
			}

			if (function.AccountNumber.Substring(0, 11) == "FX016001002" || function.AccountNumber.Substring(0, 11) == "FX016002002")
			{
				return;
			}

			validationMessages.Add(description);
		}

		/// <summary>
		/// Takes costing before item. The message is added only when both conditions hold: the item
		/// starts with IE018 and the costing starts with CO003.
		/// </summary>
		private void ValidateDefaultCostingAndDefaultExpenditureNotValid(List<string> validationMessages, SegmentModel costing, SegmentModel item, string description)
		{
			if (item.AccountNumber.Substring(0, 5) != "IE018")
			{
				return;
			}

			if (costing.AccountNumber.Substring(0, 5) != "CO003")
			{
				return;
			}

			validationMessages.Add(description);
		}

		/// <summary>
		/// Same shape as the expenditure rule, but for items starting IR004 combined with costing
		/// CO003.
		/// </summary>
		private void ValidateDefaultCostingAndDefaultRevenueNotValid(List<string> validationMessages, SegmentModel costing, SegmentModel item, string description)
		{
			if (item.AccountNumber.Substring(0, 5) != "IR004")
			{
				return;
			}

			if (costing.AccountNumber.Substring(0, 5) != "CO003")
			{
				return;
			}

			validationMessages.Add(description);
		}

		/// <summary>
		/// Depends on the regional segment alone, so any account whose regional code starts with
		/// RX001 is flagged.
		/// </summary>
		private void ValidateDefaultRegionalNotValid(List<string> validationMessages, SegmentModel regional, string description)
		{
			if (regional.AccountNumber.Substring(0, 5) != "RX001")
			{
				return;
			}

			validationMessages.Add(description);
		}

		/// <summary>
		/// Flags every IE item except those starting IE018 when its fund starts with FD003. For
		/// example, IE002001 with FD003 is flagged, while IE018 with FD003 is not.
		/// </summary>
		private void ValidateItemExpenditureNotTransactionNonFunding(List<string> validationMessages, SegmentModel item, SegmentModel fund, string description)
		{
			if (item.AccountNumber.Substring(0, 2) != "IE")
			{
				return;
			}

			if (item.AccountNumber.Substring(0, 5) == "IE018")
			{
				return;
			}

			if (fund.AccountNumber.Substring(0, 5) != "FD003")
			{
				return;
			}

			validationMessages.Add(description);
		}

		/// <summary>
		/// A "PC" project passes only with a fund starting FD002.
		/// </summary>
		private void ValidateProjectCapitalFundingCapital(List<string> validationMessages, SegmentModel project, SegmentModel fund, string description)
		{
			if (project.AccountNumber.Substring(0, 2) != "PC")
			{
				return;
			}

			if (fund.AccountNumber.Substring(0, 5) == "FD002")
			{
				return;
			}

			validationMessages.Add(description);
		}

		/// <summary>
		/// A "PO" project passes only with a fund starting FD001. This check has no exclusion for
		/// the three PO003 codes, so those projects also need FD001.
		/// </summary>
		private void ValidateProjectOperationalFundingOperational(List<string> validationMessages, SegmentModel project, SegmentModel fund, string description)
		{
			if (project.AccountNumber.Substring(0, 2) != "PO")
			{
				return;
			}

			if (fund.AccountNumber.Substring(0, 5) == "FD001")
			{
				return;
			}

			validationMessages.Add(description);
		}

		/// <summary>
		/// Reads the enabled rules from the database on every call and runs them in the order the
		/// list returns them. Disabled rules are skipped, and an enabled rule with no case below is
		/// ignored. Each check appends at most one message. Every segment must be non-null and long
		/// enough for the prefix its checks take.
		/// </summary>
		private List<string> ValidateAll(SegmentModel projectSegment, SegmentModel itemSegment, SegmentModel functionSegment, SegmentModel costingSegment, SegmentModel regionalSegment, SegmentModel fundingSegment)
		{
			var validationMessages = new List<string>();

			var validationRule = new Models.ValidationRule(Core);
			var filters = new Dictionary<string, object>() { { "Enabled", true } };
			var validationRuleList = validationRule.GetList<Models.ValidationRule>(filters);

			foreach (var rule in validationRuleList)
			{
				switch (rule.Rule)
				{
					case Enums.ValidationRule.CapitalProjectsCanOnlyHaveItemAssetsPayablesAccrualsAndRetentions:
						ValidateCapitalProjectsCanOnlyHaveItemAssetsPayablesAccrualsAndRetentions(validationMessages, projectSegment, itemSegment, GetValidationRuleDescription(rule.Rule));
						break;
					// Together with the next case, this splits "PO" projects in two. The three
					// PO003 codes go to the revenue rule, and all other PO projects go to the
					// non-current asset rule.
					case Enums.ValidationRule.OperationProjectsCannotHaveItemNonCurrentAssetsAndCurrentLiability:
						if (!IsProjectCostOfFreeAndRevCostOfFreeAndPropReb(projectSegment))
                        {
							ValidateOperationProjectsCannotHaveItemNonCurrentAssetsAndCurrentLiability(validationMessages, projectSegment, itemSegment, GetValidationRuleDescription(rule.Rule));                        }
						break;
					case Enums.ValidationRule.CostOfFreeAndRevCostOfFreeAndPropRebCanOnlyHaveItemRevenue:
						if (IsProjectCostOfFreeAndRevCostOfFreeAndPropReb(projectSegment))
						{
							ValidateCostOfFreeAndRevCostOfFreeAndPropRebCanOnlyHaveItemRevenue(validationMessages, projectSegment, itemSegment, GetValidationRuleDescription(rule.Rule));
						}
						break;
					case Enums.ValidationRule.DefProjectMayOnlyHaveItemsLiabilitiesGainsLossesRevenue:
						ValidateDefProjectMayOnlyHaveItemsLiabilitiesGainsLossesRevenue(validationMessages, projectSegment, itemSegment, GetValidationRuleDescription(rule.Rule));
						break;
					case Enums.ValidationRule.RemunerationOfCouncillorsNotAgainstMayorAndCouncil:
						ValidateRemunerationOfCouncillorsNotAgainstMayorAndCouncil(validationMessages, itemSegment, functionSegment, GetValidationRuleDescription(rule.Rule));
						break;
					case Enums.ValidationRule.BulkPurchaseElectricityNotAgainstElectricity:
						ValidateBulkPurchaseElectricityMustUseElectricity(validationMessages, itemSegment, functionSegment, GetValidationRuleDescription(rule.Rule));
						break;
					case Enums.ValidationRule.BulkPurchaseWaterNotAgainstWater:
						ValidateBulkPurchaseWaterMustUseWater(validationMessages, itemSegment, functionSegment, GetValidationRuleDescription(rule.Rule));
						break;
					case Enums.ValidationRule.InventoryConsumedWaterNotAgainstWater:
						ValidateInventoryConsumedWaterMustUseWater(validationMessages, itemSegment, functionSegment, GetValidationRuleDescription(rule.Rule));
						break;
					case Enums.ValidationRule.DefaultCostingAndDefaultExpenditureNotValid:
						ValidateDefaultCostingAndDefaultExpenditureNotValid(validationMessages, costingSegment, itemSegment, GetValidationRuleDescription(rule.Rule));
						break;
					case Enums.ValidationRule.DefaultCostingAndDefaultRevenueNotValid:
						ValidateDefaultCostingAndDefaultRevenueNotValid(validationMessages, costingSegment, itemSegment, GetValidationRuleDescription(rule.Rule));
						break;
					case Enums.ValidationRule.DefaultRegionalNotValid:
						ValidateDefaultRegionalNotValid(validationMessages, regionalSegment, GetValidationRuleDescription(rule.Rule));
						break;
					case Enums.ValidationRule.ItemExpenditureNotTransactionNonFunding:
						ValidateItemExpenditureNotTransactionNonFunding(validationMessages, itemSegment, fundingSegment, GetValidationRuleDescription(rule.Rule));
						break;
					case Enums.ValidationRule.ProjectCapitalFundingCapital:
						ValidateProjectCapitalFundingCapital(validationMessages, projectSegment, fundingSegment, GetValidationRuleDescription(rule.Rule));
						break;
					case Enums.ValidationRule.ProjectOperationalFundingOperational:
						ValidateProjectOperationalFundingOperational(validationMessages, projectSegment, fundingSegment, GetValidationRuleDescription(rule.Rule));
						break;
				}
			}

			return validationMessages;
		}

		private bool IsProjectCostOfFreeAndRevCostOfFreeAndPropReb(SegmentModel project)
		{
			// Compares the first 8 characters, so the project AccountNumber must be at least 8
			// characters long.
			return project.AccountNumber.Substring(0, 8) == "PO003057" || project.AccountNumber.Substring(0, 8) == "PO003058" || project.AccountNumber.Substring(0, 8) == "PO003059";
		}

		/// <summary>
		/// New rules start out enabled, with their description copied in at creation time. Reported
		/// messages, however, come from GetValidationRuleDescription and not from this stored
		/// Description.
		/// </summary>
		private void CreateNewValidationRule(Enums.ValidationRule rule)
		{
			new Models.ValidationRule(Core)
			{
				Rule = rule,
				Description = GetValidationRuleDescription(rule),
				Enabled = true
			}.Save(false);
		}

		/// <summary>
		/// Single source of rule text for both seeding and validation messages. An enum value with
		/// no case here makes InitializeValidationRules throw BudgetModuleException when it tries
		/// to seed that value; ValidateAll calls this only for values it has a case for.
		/// </summary>
		private string GetValidationRuleDescription(Enums.ValidationRule rule)
		{
			switch (rule)
			{
				case Enums.ValidationRule.CapitalProjectsCanOnlyHaveItemAssetsPayablesAccrualsAndRetentions:
					return "Capital projects can only have Item Assets or Payables and Accruals and Retentions (PC only against IA and IL001006011 and IL001006006 is valid)";
				case Enums.ValidationRule.OperationProjectsCannotHaveItemNonCurrentAssetsAndCurrentLiability:
					return "Operation projects cannot have non-current assets or current liability items";
				case Enums.ValidationRule.CostOfFreeAndRevCostOfFreeAndPropRebCanOnlyHaveItemRevenue:
					return "Oper Proj: Cost of Free Basic Services and Revenue Cost of Free Services and Property Rebates can only have Item Revenue, Receivables from Non-exchange Transactions, Trade and other Receivables from Exchange Transactions";
				case Enums.ValidationRule.DefProjectMayOnlyHaveItemsLiabilitiesGainsLossesRevenue:
					return "Default projects may NOT have Item Expenditure and Assets except for current assets or non-current receivables or default items (PD not valid against IE or IA except IA001 or IA002011 or IE018)";
				case Enums.ValidationRule.RemunerationOfCouncillorsNotAgainstMayorAndCouncil:
					return "Item: Remuneration of Councillors must use Function: Mayor and Council (IE008 must use FX004)";
				case Enums.ValidationRule.BulkPurchaseElectricityNotAgainstElectricity:
					return "Item: Bulk purchase electricity must use Function: Electricity IE002001 must use (FX002001001 or FX002002001)";
				case Enums.ValidationRule.BulkPurchaseWaterNotAgainstWater:
					return "Item: Bulk purchases water must use Function: Water (IE002002 must use FX016001002 or FX016002002)";
				case Enums.ValidationRule.InventoryConsumedWaterNotAgainstWater:
					return "Item: Inventory consumed water must use Function: Water (IE007004 must use FX016001002 or FX016002002)";
				case Enums.ValidationRule.DefaultCostingAndDefaultExpenditureNotValid:
					return "Default Costing and default Expenditure not valid (CO003 and IE018 not valid)";
				case Enums.ValidationRule.DefaultCostingAndDefaultRevenueNotValid:
					return "Default Costing and default Revenue not valid (CO003 and IR004 not valid)";
				case Enums.ValidationRule.DefaultRegionalNotValid:
					return "Default Region not valid";
				case Enums.ValidationRule.ItemExpenditureNotTransactionNonFunding:
					return "Item Expenditure cannot have non-funding transactions";
				case Enums.ValidationRule.ProjectCapitalFundingCapital:
					return "Project Capital should have Funding Capital";
				case Enums.ValidationRule.ProjectOperationalFundingOperational:
					return "Project Operational should have Funding Operational";
				default:
					throw new Exceptions.BudgetModuleException("Validation rule was not found.");
			}
		}
	}
}
