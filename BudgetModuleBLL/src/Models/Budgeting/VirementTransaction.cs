/*
 * Records one virement amount against an account, budget year, budget type and period, linked to a
 * virement batch and line. The IgnoreProperty members are not stored. Each read runs a fresh
 * lookup and returns an empty string when nothing is found. Validate blocks a new transaction
 * whose account belongs to an account type that does not allow virements.
 */
using Lordenix;
using Lordenix.Data.Databases;
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace BudgetModule.BLL.Models.Budgeting
{
	[Audit]
	public class VirementTransaction : DataAwareObject, IValidatableObject
	{
		public VirementTransaction() : base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher()) { }

		public VirementTransaction(LordenixCore core) : base(core) { }

		public string Description { get; set; }

		public string Reference { get; set; }

		public long VirementBatchId { get; set; }

		public long VirementLineId { get; set; }

		public long SdbipId { get; set; }

		public long BudgetYearId { get; set; }

		[IgnoreProperty]
		public BudgetYear BudgetYear => new BudgetYear().LoadById<BudgetYear>(BudgetYearId);

		public int PeriodId { get; set; }

		[IgnoreProperty]
		public string BudgetYearName
		{
			get
			{
				var core = Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher();
				// Reading this first loads BudgetYear and then queries _etblPeriodYear with its
				// YearId, so each access costs two lookups.
				var year = core.Database.RunScalar("SELECT cYearDescription FROM _etblPeriodYear WHERE idYear = @Year", new Dictionary<string, object> { { "@Year", this.BudgetYear.YearId } })?.ToString() ?? string.Empty;
				return year;
			}
		}

		public long BudgetTypeId { get; set; }

		[IgnoreProperty]
		public string BudgetType => new BudgetType().LoadById<BudgetType>(BudgetTypeId)?.Name ?? string.Empty;
		public long AccountId { get; set; }

		[IgnoreProperty]
		public string AccountName
		{
			get
			{
				var core = Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher();
				// Finds the account by matching AccountId against AccountLink. An account that
				// does not exist gives an empty name.
				var sql = "SELECT Account FROM accounts WHERE AccountLink = @AccountId";
				var accountName = core.Database.RunScalar(sql,
					new Dictionary<string, object> { { "@AccountId", this.AccountId } })?.ToString() ?? string.Empty;

				return accountName;
			}
		}

		public decimal Amount { get; set; }

		public DateTimeOffset VirementDate { get; set; }

		#region validation

		public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
		{
			// Records with an ID of 1 or more are not checked again, so existing transactions stay
			// valid even if their account type's setting changes later.
			if (this.ID < 1) // only for new records ..
			{
				var accountType = new ScoaDatabaseHelper(LinkedLordenixCore).GetAccountTypeOfSageAccount((int)this.AccountId);
				// An account type of 0 or less skips the virement check and yields no error.
				if (accountType > 0)
				{
					var virementsAllowed = new VirementsHelper(LinkedLordenixCore).VirementsAllowedForAccountType(accountType);
					if (!virementsAllowed)
					{
						yield return new ValidationResult("The account from which an amount is set to be viremented, is associated with an account type for which virements are blocked.");
					}
				}
			}
		}
		#endregion
	}
}
