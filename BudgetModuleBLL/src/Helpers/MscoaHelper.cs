/*
 * Loads general ledger accounts with up to ten joined segment rows and turns each row into an
 * AccountExtension whose SegmentModel properties carry the segment code, description, account
 * number and node guids. Callers can load all accounts, only those without an
 * _as_DORDERA_AccountExtension row, or those listed by AccountLink. Every loaded account starts
 * with status Created. SetAccountStatus and FilterExistingAccounts then compare an account's ten
 * segment ids against rows in the account's own table to decide whether the same segment
 * combination already exists. RemoveBudgetsForAccount deletes the budget lines tied to an account
 * extension together with their underlying detail lines.
 */
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Models.Budgeting;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BudgetModule.BLL.Helpers
{
    using Enums = BudgetModule.BLL.Enums.Enums;

    public class MscoaHelper
    {
        /// <summary>
        /// Database access for every query here; each AccountExtension and SegmentModel this class
        /// builds is also constructed with it.
        /// </summary>
        private readonly Lordenix.LordenixCore Core;

        public MscoaHelper(Lordenix.LordenixCore core)
        {
            this.Core = core;
        }

        /// <summary>
        /// Base query for every account load: one row per account, with seven columns for each
        /// segment slot 0 to 9. The aliases follow the seg{n}Name pattern that
        /// GetSegmentModelFromRow reads by string, so renaming an alias here breaks that lookup.
        /// LEFT JOIN keeps accounts whose segment slots are unset, and the columns for those slots
        /// come back NULL.
        /// </summary>
        private string GetEvoAccounts => @"
select 
AccountLink, Account, iAccountType, iReportCategoryID, [Description],  

seg0.idSegment as seg0SegmentId,
seg1.idSegment as seg1SegmentId, 
seg2.idSegment as seg2SegmentId, 
seg3.idSegment as seg3SegmentId, 
seg4.idSegment as seg4SegmentId, 
seg5.idSegment as seg5SegmentId, 
seg6.idSegment as seg6SegmentId, 
seg7.idSegment as seg7SegmentId, 
seg8.idSegment as seg8SegmentId, 
seg9.idSegment as seg9SegmentId,

seg0.iSegmentNo as seg0Number,
seg1.iSegmentNo as seg1Number, 
seg2.iSegmentNo as seg2Number, 
seg3.iSegmentNo as seg3Number, 
seg4.iSegmentNo as seg4Number, 
seg5.iSegmentNo as seg5Number, 
seg6.iSegmentNo as seg6Number, 
seg7.iSegmentNo as seg7Number, 
seg8.iSegmentNo as seg8Number, 
seg9.iSegmentNo as seg9Number,

seg0.cCode as seg0Code,
seg1.cCode as seg1Code, 
seg2.cCode as seg2Code, 
seg3.cCode as seg3Code, 
seg4.cCode as seg4Code, 
seg5.cCode as seg5Code, 
seg6.cCode as seg6Code, 
seg7.cCode as seg7Code, 
seg8.cCode as seg8Code, 
seg9.cCode as seg9Code,

seg0.cDescription as seg0Description,
seg1.cDescription as seg1Description, 
seg2.cDescription as seg2Description, 
seg3.cDescription as seg3Description, 
seg4.cDescription as seg4Description, 
seg5.cDescription as seg5Description, 
seg6.cDescription as seg6Description, 
seg7.cDescription as seg7Description, 
seg8.cDescription as seg8Description, 
seg9.cDescription as seg9Description,

seg0.ucGLSAccountNumber as seg0AccountNumber,
seg1.ucGLSAccountNumber as seg1AccountNumber, 
seg2.ucGLSAccountNumber as seg2AccountNumber, 
seg3.ucGLSAccountNumber as seg3AccountNumber, 
seg4.ucGLSAccountNumber as seg4AccountNumber, 
seg5.ucGLSAccountNumber as seg5AccountNumber, 
seg6.ucGLSAccountNumber as seg6AccountNumber, 
seg7.ucGLSAccountNumber as seg7AccountNumber, 
seg8.ucGLSAccountNumber as seg8AccountNumber, 
seg9.ucGLSAccountNumber as seg9AccountNumber,

seg0.ucGLSGUID as seg0NodeGuid,
seg1.ucGLSGUID as seg1NodeGuid, 
seg2.ucGLSGUID as seg2NodeGuid, 
seg3.ucGLSGUID as seg3NodeGuid, 
seg4.ucGLSGUID as seg4NodeGuid, 
seg5.ucGLSGUID as seg5NodeGuid, 
seg6.ucGLSGUID as seg6NodeGuid, 
seg7.ucGLSGUID as seg7NodeGuid, 
seg8.ucGLSGUID as seg8NodeGuid, 
seg9.ucGLSGUID as seg9NodeGuid,

seg0.ucGLSBreakDownParentGUID as seg0BreakDownParentGUID,
seg1.ucGLSBreakDownParentGUID as seg1BreakDownParentGUID, 
seg2.ucGLSBreakDownParentGUID as seg2BreakDownParentGUID, 
seg3.ucGLSBreakDownParentGUID as seg3BreakDownParentGUID, 
seg4.ucGLSBreakDownParentGUID as seg4BreakDownParentGUID, 
seg5.ucGLSBreakDownParentGUID as seg5BreakDownParentGUID, 
seg6.ucGLSBreakDownParentGUID as seg6BreakDownParentGUID, 
seg7.ucGLSBreakDownParentGUID as seg7BreakDownParentGUID, 
seg8.ucGLSBreakDownParentGUID as seg8BreakDownParentGUID, 
seg9.ucGLSBreakDownParentGUID as seg9BreakDownParentGUID

from accounts acc
LEFT JOIN _etblGLSegment seg0 on acc.iGLSegment0ID = seg0.idSegment
LEFT JOIN _etblGLSegment seg1 on acc.iGLSegment1ID = seg1.idSegment
LEFT JOIN _etblGLSegment seg2 on acc.iGLSegment2ID = seg2.idSegment
LEFT JOIN _etblGLSegment seg3 on acc.iGLSegment3ID = seg3.idSegment
LEFT JOIN _etblGLSegment seg4 on acc.iGLSegment4ID = seg4.idSegment
LEFT JOIN _etblGLSegment seg5 on acc.iGLSegment5ID = seg5.idSegment
LEFT JOIN _etblGLSegment seg6 on acc.iGLSegment6ID = seg6.idSegment
LEFT JOIN _etblGLSegment seg7 on acc.iGLSegment7ID = seg7.idSegment
LEFT JOIN _etblGLSegment seg8 on acc.iGLSegment8ID = seg8.idSegment
LEFT JOIN _etblGLSegment seg9 on acc.iGLSegment9ID = seg9.idSegment
";

        private string GetFilteredEvoAccountsQuery => $@"{GetEvoAccounts}
WHERE AccountLink IN ( @accountLinks )";

        /// <summary>
        /// Keeps only accounts that have no extension row yet, matching AccountLink against the
        /// extension's AccountId.
        /// </summary>
        private string GetAccountsWithoutExtensionQuery => $@"{GetEvoAccounts}
WHERE AccountLink NOT IN ( SELECT AccountId FROM _as_DORDERA_AccountExtension )";

        /// <summary>
        /// By default only ledger accounts without a row in _as_DORDERA_AccountExtension are returned.
        /// Passing false returns every account.
        /// </summary>
        public List<AccountExtension> GetExistingEvoAccounts(bool filterDorderaAccounts = true)
        {
            return ConvertAccountTableToAccounts(Core.Database.FillTable(filterDorderaAccounts ? GetAccountsWithoutExtensionQuery : GetEvoAccounts));
        }

        public List<AccountExtension> GetFilteredEvoAccounts(int[] accountLinks)
        {
            return ConvertAccountTableToAccounts(Core.Database.FillTable(GetFilteredEvoAccountsQuery, new Dictionary<string, object>() { { "@accountLinks", accountLinks } }));
        }

        /// <summary>
        /// Deletes every BudgetLine whose AccountExtensionId matches. Each line's
        /// BudgetLineUnderlyingDetailLine rows are deleted first, so no detail row is left
        /// referring to a deleted budget line. If no budget line matches, nothing is deleted, and
        /// the account extension itself is always left in place.
        /// </summary>
        public void RemoveBudgetsForAccount(long accountExtensionId)
        {
            var budgetingService = new BudgetLine(Core);
            var parameters = new Dictionary<string, object>() { { "AccountExtensionId", accountExtensionId } };

            foreach (var budgetLine in budgetingService.GetList<BudgetLine>(parameters))
            {
                var udService = new BudgetLineUnderlyingDetailLine(Core);
                var udParameters = new Dictionary<string, object>() { { "BudgetLineId", budgetLine.ID } };

                foreach (var udLine in udService.GetList<BudgetLineUnderlyingDetailLine>(udParameters))
                {
                    udLine.Delete();
                }

                budgetLine.Delete();
            }
        }

        /// <summary>
        /// Maps each row to one account in table order. Status is always set to Created, and a
        /// SegmentN property is null wherever that slot's segment id reads as 0, so callers must
        /// expect gaps among Segment0 to Segment9.
        /// </summary>
        internal List<AccountExtension> ConvertAccountTableToAccounts(DataTable table)
        {
            return table.Rows.Cast<DataRow>().Select(row => new AccountExtension(Core)
            {
                AccountId = row.FieldOrDefault<int>("AccountLink"),
                Name = row.FieldOrDefault<string>("Account"),
                AccountType = row.FieldOrDefault<int>("iAccountType"),
                ReportCategory = row.FieldOrDefault<int>("iReportCategoryID"),
                Description = row.FieldOrDefault<string>("Description"),
                Status = Enums.AccountStatus.Created,
                Segment0 = GetSegmentModelFromRow(row, 0),
                Segment1 = GetSegmentModelFromRow(row, 1),
                Segment2 = GetSegmentModelFromRow(row, 2),
                Segment3 = GetSegmentModelFromRow(row, 3),
                Segment4 = GetSegmentModelFromRow(row, 4),
                Segment5 = GetSegmentModelFromRow(row, 5),
                Segment6 = GetSegmentModelFromRow(row, 6),
                Segment7 = GetSegmentModelFromRow(row, 7),
                Segment8 = GetSegmentModelFromRow(row, 8),
                Segment9 = GetSegmentModelFromRow(row, 9),

            }).ToList();
        }

        /// <summary>
        /// Sets Status on each account in place and returns the same sequence. The checks run in
        /// order. An account with a ledger AccountId that is not ReOpened becomes Created.
        /// Otherwise, an account with a saved ID whose status is neither New nor ReOpened becomes
        /// Saved. Only the remaining accounts cost a database query. For example, AccountId 0, ID 5
        /// and status New goes to the query, and a match on another ID makes it InUse.
        /// </summary>
        public IEnumerable<AccountExtension> SetAccountStatus(IEnumerable<AccountExtension> accounts)
        {
            foreach (var acc in accounts)
            {
                if (acc.AccountId != 0 && acc.Status != Enums.AccountStatus.ReOpened)
                {
                    acc.Status = Enums.AccountStatus.Created;
                    continue;
                }


                if (acc.ID != 0 && acc.Status != Enums.AccountStatus.New && acc.Status != Enums.AccountStatus.ReOpened)
                {
                    acc.Status = Enums.AccountStatus.Saved;
                    continue;
                }

                var parameters = new SegmentHelper(Core).GetSegmentParameters(acc);

                // Looks for any other row in the account's own table with the same ten segment
                // ids, and ID != @ID excludes the account itself. Plain equality is used, so a
                // slot whose parameter is NULL matches no row, unlike the coalesce comparison in
                // FilterExistingAccounts.
                var result = Core.Database.FillTable($@"select ID from {acc.TableName} where
				SegmentModel0Id = @SegmentModel0Id and
				SegmentModel1Id = @SegmentModel1Id and
				SegmentModel2Id = @SegmentModel2Id and
				SegmentModel3Id = @SegmentModel3Id and
				SegmentModel4Id = @SegmentModel4Id and
				SegmentModel5Id = @SegmentModel5Id and
				SegmentModel6Id = @SegmentModel6Id and
				SegmentModel7Id = @SegmentModel7Id and
				SegmentModel8Id = @SegmentModel8Id and
				SegmentModel9Id = @SegmentModel9Id and
				ID != @ID
", parameters);

                acc.Status = GetAccountStatus(acc.Status, result.Rows.Count);
            }

            return accounts;
        }

        /// <summary>
        /// A matching row takes priority, giving InUse even for a ReOpened account. With no match,
        /// ReOpened is kept and every other status becomes New.
        /// </summary>
        private Enums.AccountStatus GetAccountStatus(Enums.AccountStatus currentStatus, int rowCount)
        {
            //check for existing account
            if (rowCount != 0) return Enums.AccountStatus.InUse;

            //check if account is opened
            if (currentStatus == Enums.AccountStatus.ReOpened) return Enums.AccountStatus.ReOpened;

            //default to new account
            return Enums.AccountStatus.New;
        }

        /// <summary>
        /// Returns the accounts that are unsaved (ID of 0 or less) and whose segment combination
        /// has no row in their table. One query runs per account, including saved ones, before the
        /// Where discards them. coalesce maps NULL to 0 on both sides, so an empty slot on the
        /// account matches a stored slot that is either NULL or 0.
        /// </summary>
        public List<AccountExtension> FilterExistingAccounts(List<AccountExtension> accounts)
        {
            return accounts
                .Select(acc => new { acc, parameters = new SegmentHelper(Core).GetSegmentParameters(acc) })
                .Select(a => new { a, result = Core.Database.FillTable($@"select ID from {a.acc.TableName} where
				coalesce(SegmentModel0Id, 0) = coalesce(@SegmentModel0Id, 0) and
				coalesce(SegmentModel1Id, 0) = coalesce(@SegmentModel1Id, 0) and
				coalesce(SegmentModel2Id, 0) = coalesce(@SegmentModel2Id, 0) and
				coalesce(SegmentModel3Id, 0) = coalesce(@SegmentModel3Id, 0) and
				coalesce(SegmentModel4Id, 0) = coalesce(@SegmentModel4Id, 0) and
				coalesce(SegmentModel5Id, 0) = coalesce(@SegmentModel5Id, 0) and
				coalesce(SegmentModel6Id, 0) = coalesce(@SegmentModel6Id, 0) and
				coalesce(SegmentModel7Id, 0) = coalesce(@SegmentModel7Id, 0) and
				coalesce(SegmentModel8Id, 0) = coalesce(@SegmentModel8Id, 0) and
				coalesce(SegmentModel9Id, 0) = coalesce(@SegmentModel9Id, 0)"
, a.parameters) })
                .Where(a => a.result.Rows.Count == 0 && a.a.acc.ID <= 0)
                .Select(a => a.a.acc)
                .ToList();
        }

        /// <summary>
        /// Builds the SegmentModel for slot segmentNo, or returns null when that slot's segment id
        /// reads as 0, meaning no segment was joined.
        /// </summary>
        private Models.Budgeting.SegmentModel GetSegmentModelFromRow(DataRow row, int segmentNo)
        {
            if (row.FieldOrDefault<int>($"seg{segmentNo}SegmentId") == 0) return null;
            var accountNumber = row.FieldOrDefault<string>($"seg{segmentNo}AccountNumber");
            var breakdownAccountNumber = 0;
            // The breakdown number is the three characters just before the last one, read only
            // when the account number is longer than four characters. For "1234567", Substring(3,
            // 3) gives "456", so the result is 456. Shorter or blank numbers leave 0, and a
            // non-digit among those three characters makes Convert.ToInt32 throw, uncaught here.
            if (!string.IsNullOrWhiteSpace(accountNumber) && accountNumber.Length > 4)
            {
                breakdownAccountNumber = Convert.ToInt32(accountNumber.Substring(accountNumber.Length - 4, 3));
            }

            Guid guid;
            try
            {
                // A blank or missing guid becomes Guid.Empty. A non-blank value that is not a
                // valid guid is rethrown as BudgetModuleException with the parse error inside.
                var sGuid = row.FieldOrDefault<string>($"seg{segmentNo}NodeGuid")?.Trim();
                guid = string.IsNullOrWhiteSpace(sGuid) ? Guid.Empty : new Guid(sGuid);
            }
            catch (Exception e)
            {
                throw new BudgetModuleException("Error encountered when trying to retrieve node guid from the segment model", e);
            }

            Guid parentGuid;
            try
            {
                // Uses the same rule as the node guid, with its own message so the failing column
                // can be told apart.
                var sParentGuid = row.FieldOrDefault<string>($"seg{segmentNo}BreakDownParentGUID")?.Trim();
                parentGuid = string.IsNullOrWhiteSpace(sParentGuid) ? Guid.Empty : new Guid(sParentGuid);
            }
            catch (Exception e)
            {
                throw new BudgetModuleException("Error encountered when trying to retrieve the parent guid from the segment model", e);
            }

            // NodeId and BreakDownSegmentParentId are left at 0 and BreakDownAllowed is fixed to
            // "No"; only the guids carry the node links read from the row.
            return new Models.Budgeting.SegmentModel(Core)
            {
                SegmentNumber = row.FieldOrDefault<int>($"seg{segmentNo}Number"),
                Code = row.FieldOrDefault<string>($"seg{segmentNo}Code"),
                Description = row.FieldOrDefault<string>($"seg{segmentNo}Description"),
                AccountNumber = accountNumber,
                NodeId = 0,
                NodeGuid = guid,
                BreakDownAllowed = "No",
                InternalBreakDownNumber = breakdownAccountNumber,
                BreakDownSegmentParentId = 0,
                BreakDownSegmentParentGuid = parentGuid,
                SegmentId = row.FieldOrDefault<int>($"seg{segmentNo}SegmentId"),
            };
        }
    }
}
