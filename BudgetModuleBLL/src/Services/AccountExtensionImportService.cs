/*
 * Moves account extensions between a flat import form and the full model. AccountExtensionImport
 * keeps segments 0 to 5 as GUID strings and segment 6 as a description; ConvertToAccountExtension
 * resolves those into segment models, and ConvertFromAccountExtension flattens them back, using an
 * empty string for a missing segment so the two directions round-trip. SaveAll writes import rows
 * one at a time through Save, GetAsAccountExtensions reads the stored imports back as
 * AccountExtension objects, and ResetImports empties the import table.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Lordenix;
using ElriDex.Enums;
using Severity = ElriDex.Enums.Severity;
using ElriDex.Helpers;
using ElriDex.Models;
using Lordenix.Helpers.Extentions;
using TorviVan.Controllers;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.Budgeting;

namespace BudgetModule.BLL.Services
{
    public class AccountExtensionImportService : BaseController<AccountExtensionImport>
    {
        /// <summary>
        /// Both helpers are built once in the constructor with the service's core and are used only
        /// by GetAsAccountExtensions.
        /// </summary>
        private readonly AccountExtensionImportHelper accountExtensionImportHelper;
        private readonly AccountExtensionHelper accountExtensionHelper;

        public AccountExtensionImportService(LordenixCore core) : base(core)
        {
            accountExtensionImportHelper = new AccountExtensionImportHelper(core);
            accountExtensionHelper = new AccountExtensionHelper(core);
        }

        /// <summary>
        /// Returns a new empty list for null or empty input. Otherwise the Select is lazy, so each
        /// conversion, its database lookups and any ArgumentNullException for a null element happen
        /// only when the result is enumerated, and they happen again on every enumeration.
        /// </summary>
        public IEnumerable<AccountExtension> ConvertToAccountExtensions(
            IEnumerable<AccountExtensionImport> importedAccounts)
        {
            if (importedAccounts == null || !importedAccounts.Any())
                return new List<AccountExtension>();

            return importedAccounts.Select(ConvertToAccountExtension);
        }

        /// <summary>
        /// Works like ConvertToAccountExtensions and is just as lazy: a caller that enumerates the
        /// result twice loads segments and builds the imports twice.
        /// </summary>
        public IEnumerable<AccountExtensionImport> ConvertFromAccountExtensions(
            IEnumerable<AccountExtension> accountExtensions)
        {
            if (accountExtensions == null || !accountExtensions.Any())
                return new List<AccountExtensionImport>();

            return accountExtensions.Select(ConvertFromAccountExtension);
        }

        /// <summary>
        /// Resolves the SCOA version once and reuses it for segments 0 to 5, looking up each by its
        /// GUID string; segment 6 is looked up by description alone. A null, empty or whitespace
        /// field leaves that segment null, so an import with only SegmentModel2Guid set yields
        /// Segment2 and six null segments.
        /// </summary>
        public AccountExtension ConvertToAccountExtension(AccountExtensionImport importedAccount)
        {
            if (importedAccount == null)
                throw new ArgumentNullException(nameof(importedAccount));

            // Fetched even when every segment field is blank, so each conversion costs at least
            // this one lookup.
            var scoaVersion = new ScoaDatabaseHelper(Core).GetScoaVersionByInternalVersion(importedAccount.SCOAVersion);
            return new AccountExtension(Core)
            {
                AccountType = importedAccount.AccountType,
                Description = importedAccount.Description,
                SCOAVersion = importedAccount.SCOAVersion,
                Segment0 = !string.IsNullOrWhiteSpace(importedAccount.SegmentModel0Guid)
                    ? new SegmentHelper(Core).GetSegmentModelDetails(scoaVersion,
                        importedAccount.SegmentModel0Guid)
                    : null,
                Segment1 = !string.IsNullOrWhiteSpace(importedAccount.SegmentModel1Guid)
                    ? new SegmentHelper(Core).GetSegmentModelDetails(scoaVersion,
                        importedAccount.SegmentModel1Guid)
                    : null,
                Segment2 = !string.IsNullOrWhiteSpace(importedAccount.SegmentModel2Guid)
                    ? new SegmentHelper(Core).GetSegmentModelDetails(scoaVersion,
                        importedAccount.SegmentModel2Guid)
                    : null,
                Segment3 = !string.IsNullOrWhiteSpace(importedAccount.SegmentModel3Guid)
                    ? new SegmentHelper(Core).GetSegmentModelDetails(scoaVersion,
                        importedAccount.SegmentModel3Guid)
                    : null,
                Segment4 = !string.IsNullOrWhiteSpace(importedAccount.SegmentModel4Guid)
                    ? new SegmentHelper(Core).GetSegmentModelDetails(scoaVersion,
                        importedAccount.SegmentModel4Guid)
                    : null,
                Segment5 = !string.IsNullOrWhiteSpace(importedAccount.SegmentModel5Guid)
                    ? new SegmentHelper(Core).GetSegmentModelDetails(scoaVersion,
                        importedAccount.SegmentModel5Guid)
                    : null,
                Segment6 = !string.IsNullOrWhiteSpace(importedAccount.SegmentModel6Description)
                    ? new SegmentHelper(Core).GetMscSegmentModelByDescription(
                        importedAccount.SegmentModel6Description)
                    : null
            };
        }

        /// <summary>
        /// Only Segment0 decides whether LoadSegments runs on the passed object; if Segment0 is
        /// already set, the object is flattened as it stands. Each null segment becomes an empty
        /// string, which ConvertToAccountExtension reads back as null: a null Segment3 gives
        /// SegmentModel3Guid "" and then a null Segment3 again.
        /// </summary>
        public AccountExtensionImport ConvertFromAccountExtension(AccountExtension accountExtension)
        {
            if (accountExtension == null)
                throw new ArgumentNullException(nameof(accountExtension));

            // load segments on object
            if (accountExtension.Segment0 == null)
                accountExtension.LoadSegments();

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
        /// Saves each row on its own, so one failure does not stop the rest. Each failure adds one
        /// Validation-severity ErrorMessage that carries the save result's messages. With five rows
        /// of which two fail, three are returned and the collection holds two errors. The out
        /// collection is always new, and importedAccounts must not be null, since foreach would
        /// throw.
        /// </summary>
        public IEnumerable<AccountExtensionImport> SaveAll(
            IEnumerable<AccountExtensionImport> importedAccounts, out ErrorCollection failedSaveAccountsErrorCollection)
        {
            failedSaveAccountsErrorCollection = new ErrorCollection();

            var savedAccounts = new List<AccountExtensionImport>();

            foreach (var account in importedAccounts)
            {
                var result = Save(account);

                if (!result.Valid)
                {
                    failedSaveAccountsErrorCollection.Add(new ErrorMessage
                    {
                        Message = "Failed saving account",
                        PayLoad = result.Messages,
                        Severity = Severity.Validation
                    });
                }
                else
                {
                    savedAccounts.Add(account);
                }
            }

            return savedAccounts;
        }

        /// <summary>
        /// Any exception from reading or mapping is caught and returned as a failed result with a
        /// null value instead of being thrown.
        /// </summary>
        public ActionResult<IEnumerable<AccountExtension>> GetAsAccountExtensions()
        {
            try
            {
                var dataTable = accountExtensionImportHelper.GetAccountImportsWithSegments();
                var accounts = accountExtensionHelper.DataTableToAccountsList(dataTable);
                return ActionResultHelpers.ReturnValid(accounts);
            }
            catch (Exception e)
            {
                return ActionResultHelpers.ReturnFailedException<IEnumerable<AccountExtension>>(null, e);
            }
        }

        /// <summary>
        /// Deletes every row in the table named by TableName, with no filter. A throwaway instance
        /// is created only to read that name.
        /// </summary>
        public void ResetImports()
        {
            Core.Database.Run($"DELETE FROM {new AccountExtensionImport(Core).TableName}");
        }
    }
}
