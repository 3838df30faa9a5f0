/*
 * Converts between flat AccountExtensionImport rows and AccountExtension objects. Import rows hold
 * segments 0–5 as GUID strings and segment 6 as a description, while AccountExtension objects hold
 * resolved segment models. Going to an extension, each GUID is resolved through SegmentHelper
 * against the SCOA version derived from the import's internal version. Going back, each segment's
 * NodeGuid is written out, or an empty string. The class also saves batches of imports with
 * per-item error collection, reads the import table with its segment data as account extensions,
 * and clears that table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lordenix;
using ElriDex.Enums;
using Severity = ElriDex.Enums.Severity;
using ElriDex.Helpers;
using ElriDex.Models;
using TorviVan.Controllers;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.Budgeting;

namespace BudgetModule.BLL.Services.Budgeting
{
	public class AccountExtensionImportService: BaseController<AccountExtensionImport>
	{
		/// <summary>
		/// GetAsAccountExtensions uses this to fetch the import rows joined with segment data.
		/// </summary>
		private readonly AccountExtensionImportHelper accountExtensionImportHelper;
		/// <summary>
		/// Turns the table from accountExtensionImportHelper into the AccountExtension list.
		/// </summary>
		private readonly AccountExtensionHelper accountExtensionHelper;

		public AccountExtensionImportService(LordenixCore core): base(core)
		{
			accountExtensionImportHelper = new AccountExtensionImportHelper(core);
			accountExtensionHelper = new AccountExtensionHelper(core);
		}

		public IEnumerable<AccountExtension> ConvertToAccountExtensions(IEnumerable<AccountExtensionImport> importedAccounts) 
		{
			// Null or empty input gives an empty list instead of throwing. Otherwise Select is
			// lazy: each conversion and its database lookups run only when the result is
			// enumerated, and run again on every re-enumeration. A null element throws only at
			// that point.
			if (importedAccounts == null || !importedAccounts.Any())
			{
				return new List<AccountExtension>();
			}
			return importedAccounts.Select(ConvertToAccountExtension);
		}

		public IEnumerable<AccountExtensionImport> ConvertFromAccountExtensions(IEnumerable<AccountExtension> accountExtensions)
		{
			// Same rules as ConvertToAccountExtensions: null or empty gives an empty list, and
			// conversion is deferred to enumeration.
			if (accountExtensions == null || !accountExtensions.Any())
			{
				return new List<AccountExtensionImport>();
			}
			return accountExtensions.Select(ConvertFromAccountExtension);
		}

		public AccountExtension ConvertToAccountExtension(AccountExtensionImport importedAccount)
		{
			if (importedAccount == null) throw new ArgumentNullException(nameof(importedAccount));

			// The SCOA version is looked up once per import and shared by segments 0–5. Segment 6
			// is resolved by description alone.
			var scoaVersion = new ScoaDatabaseHelper(Core).GetScoaVersionByInternalVersion(importedAccount.SCOAVersion);

			// A null, empty or whitespace GUID or description leaves that segment null and skips
			// its lookup.
			return new AccountExtension(Core)
			{
				AccountType = importedAccount.AccountType,
				Description = importedAccount.Description,
				SCOAVersion = importedAccount.SCOAVersion,
				Segment0 = !string.IsNullOrWhiteSpace(importedAccount.SegmentModel0Guid) ? new SegmentHelper(Core).GetSegmentModelDetails(scoaVersion, importedAccount.SegmentModel0Guid) : null,
				Segment1 = !string.IsNullOrWhiteSpace(importedAccount.SegmentModel1Guid) ? new SegmentHelper(Core).GetSegmentModelDetails(scoaVersion, importedAccount.SegmentModel1Guid) : null,
				Segment2 = !string.IsNullOrWhiteSpace(importedAccount.SegmentModel2Guid) ? new SegmentHelper(Core).GetSegmentModelDetails(scoaVersion, importedAccount.SegmentModel2Guid) : null,
				Segment3 = !string.IsNullOrWhiteSpace(importedAccount.SegmentModel3Guid) ? new SegmentHelper(Core).GetSegmentModelDetails(scoaVersion, importedAccount.SegmentModel3Guid) : null,
				Segment4 = !string.IsNullOrWhiteSpace(importedAccount.SegmentModel4Guid) ? new SegmentHelper(Core).GetSegmentModelDetails(scoaVersion, importedAccount.SegmentModel4Guid) : null,
				Segment5 = !string.IsNullOrWhiteSpace(importedAccount.SegmentModel5Guid) ? new SegmentHelper(Core).GetSegmentModelDetails(scoaVersion, importedAccount.SegmentModel5Guid) : null,
				Segment6 = !string.IsNullOrWhiteSpace(importedAccount.SegmentModel6Description) ? new SegmentHelper(Core).GetMscSegmentModelByDescription(importedAccount.SegmentModel6Description) : null
			};
		}

		public AccountExtensionImport ConvertFromAccountExtension(AccountExtension accountExtension)
		{
			if (accountExtension == null) throw new ArgumentNullException(nameof(accountExtension));

			// A null Segment0 is taken to mean the segments were never loaded. If Segment0 is set
			// but another segment is null, no reload happens. LoadSegments changes the passed
			// object itself.
			if (accountExtension.Segment0 == null)
			{
				accountExtension.LoadSegments();
			}

			// Null segments become "". Passing that result back through ConvertToAccountExtension
			// leaves those segments null, because blank strings skip the lookup.
			return new AccountExtensionImport(Core)
			{
				AccountType = accountExtension.AccountType,
				Description = accountExtension.Description,
				SCOAVersion = accountExtension.SCOAVersion,
				SegmentModel0Guid = accountExtension.Segment0?.NodeGuid.ToString() ?? "",
				SegmentModel1Guid = accountExtension.Segment1?.NodeGuid.ToString() ?? "",
				SegmentModel2Guid = accountExtension.Segment2?.NodeGuid.ToString() ?? "",
				SegmentModel3Guid = accountExtension.Segment3?.NodeGuid.ToString() ?? "",
				SegmentModel4Guid = accountExtension.Segment4?.NodeGuid.ToString() ?? "",
				SegmentModel5Guid = accountExtension.Segment5?.NodeGuid.ToString() ?? "",
				SegmentModel6Description = accountExtension.Segment6?.Description ?? ""
			};
		}

		/// <summary>
		/// Saves each import on its own, and a failed save does not stop the loop. Only
		/// successfully saved imports are returned. For example, with three imports where the
		/// second fails, two are returned and the collection holds one Block error.
		/// </summary>
		public IEnumerable<AccountExtensionImport> SaveAll(IEnumerable<AccountExtensionImport> importedAccounts, out ErrorCollection failedSaveAccountsErrorCollection)
		{
			 failedSaveAccountsErrorCollection = new ErrorCollection();

			var savedAccounts = new List<AccountExtensionImport>();

			foreach (var importedAccount in importedAccounts)
			{
				var result = Save(importedAccount);

				if (!result.Valid)
				{
					// The message text is the same for every failure; the detail for each account
					// is carried in PayLoad from Save's messages.
					failedSaveAccountsErrorCollection.Add(new ErrorMessage()
					{
						Message = "Failed saving account ",
						PayLoad = result.Messages,
						Severity = Severity.Block
					});
				}
				else
				{
					savedAccounts.Add(importedAccount);
				}
			}

			return savedAccounts;
		}

		public ActionResult<IEnumerable<AccountExtension>> GetAsAccountExtensions()
		{
			// Any exception from the query or the conversion comes back as a failed result with
			// null data instead of propagating.
			try
			{
				var data = accountExtensionImportHelper.GetAccountImportsWithSegments();

				return ActionResultHelpers.ReturnValid(accountExtensionHelper.DataTableToAccountsList(data));
			}
			catch (Exception exception)
			{
				return ActionResultHelpers.ReturnFailedException((IEnumerable<AccountExtension>)null, exception);
			}
		}

		public void ResetImports()
		{
			// Deletes every row in the import table with no filter. The table name comes from a
			// fresh AccountExtensionImport instance.
			Core.Database.Run($@"DELETE FROM {new AccountExtensionImport(Core).TableName}");
		}
	}
}
