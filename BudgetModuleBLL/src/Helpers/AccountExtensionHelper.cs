/*
 * Loads account records joined to up to seven segment rows, turns each result row into an
 * AccountExtension, and runs validation checks on accounts. The SQL returns one row per account,
 * with each joined segment's columns grouped under a SegmentModel0 to SegmentModel6 alias prefix.
 * DataTableToAccountsList loads the account from that row, then calls SegmentHelper once per slot
 * index and stores each result in the matching Segment property. The validation methods check the
 * function segment's core or non-core type, whether mandatory segments are filled in, and whether
 * the same segment combination already exists. GetSegmentModelId and SetSegmentModelOnAccount map
 * a slot number from 0 to 9 onto the matching account property.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Models.Budgeting;

namespace BudgetModule.BLL.Helpers
{
    /// <summary>
    /// Holds no state besides the core object, and every method builds fresh helpers, settings and
    /// models from it, so nothing is cached between calls.
    /// </summary>
    public class AccountExtensionHelper
    {
        /// <summary>
        /// Shared by every method for database access and for constructing the models and helpers
        /// whose table names and loaders are used here.
        /// </summary>
        private readonly Lordenix.LordenixCore Core;

        /// <summary>
        /// Being expression-bodied, this text is rebuilt on every read, creating new model
        /// instances just to take their table names. LEFT JOIN keeps an account row even when a
        /// slot's id matches no segment; that slot's columns then come back as DBNull. Only slots 0
        /// to 6 are joined, so no segment data is fetched for slots 7 to 9.
        /// </summary>
        private string GetAccountsWithSegmentsQuery =>
            $@"
SELECT Accounts.*
	, SM0.Code AS 'SegmentModel0Code'
	, SM0.NodeGuid AS 'SegmentModel0Guid'
	, SM0.Description AS 'SegmentModel0Description'
	, SM0.SegmentNumber AS 'SegmentModel0SegmentNumber'
	, SM0.AccountNumber AS 'SegmentModel0AccountNumber'
	, SM0.NodeId AS 'SegmentModel0NodeId'
	, SM0.InternalBreakdownNumber AS 'SegmentModel0InternalBreakdownNumber'
	, SM0.BreakDownSegmentParentId AS 'SegmentModel0BreakDownSegmentParentId'
	, SM0.BreakDownSegmentParentGuid AS 'SegmentModel0BreakDownSegmentParentGuid'
	, SM0.SegmentId AS 'SegmentModel0SegmentId'
	, SM0.ParentSCOAId AS 'SegmentModel0ParentSCOAId'
	, SM0.SCOAFile AS 'SegmentModel0SCOAFile'
	, SM0.SCOALevel AS 'SegmentModel0SCOALevel'
	, SM0.VATStatus AS 'SegmentModel0VATStatus'
	, SM0.Principle AS 'SegmentModel0Principle'
	, SM0.BPostingLevel AS 'SegmentModel0BPostingLevel'
	, SM0.SCOAAccount AS 'SegmentModel0SCOAAccount'
	, SM0.BreakDownAllowed AS 'SegmentModel0BreakDownAllowed'
	, SM0.SCOAVersion AS 'SegmentModel0SCOAVersion'
	, SM1.Code AS 'SegmentModel1Code'
	, SM1.NodeGuid AS 'SegmentModel1Guid'
	, SM1.Description AS 'SegmentModel1Description'
	, SM1.SegmentNumber AS 'SegmentModel1SegmentNumber'
	, SM1.AccountNumber AS 'SegmentModel1AccountNumber'
	, SM1.NodeId AS 'SegmentModel1NodeId'
	, SM1.InternalBreakdownNumber AS 'SegmentModel1InternalBreakdownNumber'
	, SM1.BreakDownSegmentParentId AS 'SegmentModel1BreakDownSegmentParentId'
	, SM1.BreakDownSegmentParentGuid AS 'SegmentModel1BreakDownSegmentParentGuid'
	, SM1.SegmentId AS 'SegmentModel1SegmentId'
	, SM1.ParentSCOAId AS 'SegmentModel1ParentSCOAId'
	, SM1.SCOAFile AS 'SegmentModel1SCOAFile'
	, SM1.SCOALevel AS 'SegmentModel1SCOALevel'
	, SM1.VATStatus AS 'SegmentModel1VATStatus'
	, SM1.Principle AS 'SegmentModel1Principle'
	, SM1.BPostingLevel AS 'SegmentModel1BPostingLevel'
	, SM1.SCOAAccount AS 'SegmentModel1SCOAAccount'
	, SM1.BreakDownAllowed AS 'SegmentModel1BreakDownAllowed'
	, SM1.SCOAVersion AS 'SegmentModel1SCOAVersion'
	, SM2.Code AS 'SegmentModel2Code'
	, SM2.NodeGuid AS 'SegmentModel2Guid'
	, SM2.Description AS 'SegmentModel2Description'
	, SM2.SegmentNumber AS 'SegmentModel2SegmentNumber'
	, SM2.AccountNumber AS 'SegmentModel2AccountNumber'
	, SM2.NodeId AS 'SegmentModel2NodeId'
	, SM2.InternalBreakdownNumber AS 'SegmentModel2InternalBreakdownNumber'
	, SM2.BreakDownSegmentParentId AS 'SegmentModel2BreakDownSegmentParentId'
	, SM2.BreakDownSegmentParentGuid AS 'SegmentModel2BreakDownSegmentParentGuid'
	, SM2.SegmentId AS 'SegmentModel2SegmentId'
	, SM2.ParentSCOAId AS 'SegmentModel2ParentSCOAId'
	, SM2.SCOAFile AS 'SegmentModel2SCOAFile'
	, SM2.SCOALevel AS 'SegmentModel2SCOALevel'
	, SM2.VATStatus AS 'SegmentModel2VATStatus'
	, SM2.Principle AS 'SegmentModel2Principle'
	, SM2.BPostingLevel AS 'SegmentModel2BPostingLevel'
	, SM2.SCOAAccount AS 'SegmentModel2SCOAAccount'
	, SM2.BreakDownAllowed AS 'SegmentModel2BreakDownAllowed'
	, SM2.SCOAVersion AS 'SegmentModel2SCOAVersion'
	, SM3.Code AS 'SegmentModel3Code'
	, SM3.NodeGuid AS 'SegmentModel3Guid'
	, SM3.Description AS 'SegmentModel3Description'
	, SM3.SegmentNumber AS 'SegmentModel3SegmentNumber'
	, SM3.AccountNumber AS 'SegmentModel3AccountNumber'
	, SM3.NodeId AS 'SegmentModel3NodeId'
	, SM3.InternalBreakdownNumber AS 'SegmentModel3InternalBreakdownNumber'
	, SM3.BreakDownSegmentParentId AS 'SegmentModel3BreakDownSegmentParentId'
	, SM3.BreakDownSegmentParentGuid AS 'SegmentModel3BreakDownSegmentParentGuid'
	, SM3.SegmentId AS 'SegmentModel3SegmentId'
	, SM3.ParentSCOAId AS 'SegmentModel3ParentSCOAId'
	, SM3.SCOAFile AS 'SegmentModel3SCOAFile'
	, SM3.SCOALevel AS 'SegmentModel3SCOALevel'
	, SM3.VATStatus AS 'SegmentModel3VATStatus'
	, SM3.Principle AS 'SegmentModel3Principle'
	, SM3.BPostingLevel AS 'SegmentModel3BPostingLevel'
	, SM3.SCOAAccount AS 'SegmentModel3SCOAAccount'
	, SM3.BreakDownAllowed AS 'SegmentModel3BreakDownAllowed'
	, SM3.SCOAVersion AS 'SegmentModel3SCOAVersion'
	, SM4.Code AS 'SegmentModel4Code'
	, SM4.NodeGuid AS 'SegmentModel4Guid'
	, SM4.Description AS 'SegmentModel4Description'
	, SM4.SegmentNumber AS 'SegmentModel4SegmentNumber'
	, SM4.AccountNumber AS 'SegmentModel4AccountNumber'
	, SM4.NodeId AS 'SegmentModel4NodeId'
	, SM4.InternalBreakdownNumber AS 'SegmentModel4InternalBreakdownNumber'
	, SM4.BreakDownSegmentParentId AS 'SegmentModel4BreakDownSegmentParentId'
	, SM4.BreakDownSegmentParentGuid AS 'SegmentModel4BreakDownSegmentParentGuid'
	, SM4.SegmentId AS 'SegmentModel4SegmentId'
	, SM4.ParentSCOAId AS 'SegmentModel4ParentSCOAId'
	, SM4.SCOAFile AS 'SegmentModel4SCOAFile'
	, SM4.SCOALevel AS 'SegmentModel4SCOALevel'
	, SM4.VATStatus AS 'SegmentModel4VATStatus'
	, SM4.Principle AS 'SegmentModel4Principle'
	, SM4.BPostingLevel AS 'SegmentModel4BPostingLevel'
	, SM4.SCOAAccount AS 'SegmentModel4SCOAAccount'
	, SM4.BreakDownAllowed AS 'SegmentModel4BreakDownAllowed'
	, SM4.SCOAVersion AS 'SegmentModel4SCOAVersion'
	, SM5.Description AS 'SegmentModel5Description'
	, SM5.Code AS 'SegmentModel5Code'
	, SM5.NodeGuid AS 'SegmentModel5Guid'
	, SM5.SegmentNumber AS 'SegmentModel5SegmentNumber'
	, SM5.AccountNumber AS 'SegmentModel5AccountNumber'
	, SM5.NodeId AS 'SegmentModel5NodeId'
	, SM5.InternalBreakdownNumber AS 'SegmentModel5InternalBreakdownNumber'
	, SM5.BreakDownSegmentParentId AS 'SegmentModel5BreakDownSegmentParentId'
	, SM5.BreakDownSegmentParentGuid AS 'SegmentModel5BreakDownSegmentParentGuid'
	, SM5.SegmentId AS 'SegmentModel5SegmentId'
	, SM5.ParentSCOAId AS 'SegmentModel5ParentSCOAId'
	, SM5.SCOAFile AS 'SegmentModel5SCOAFile'
	, SM5.SCOALevel AS 'SegmentModel5SCOALevel'
	, SM5.VATStatus AS 'SegmentModel5VATStatus'
	, SM5.Principle AS 'SegmentModel5Principle'
	, SM5.BPostingLevel AS 'SegmentModel5BPostingLevel'
	, SM5.SCOAAccount AS 'SegmentModel5SCOAAccount'
	, SM5.BreakDownAllowed AS 'SegmentModel5BreakDownAllowed'
	, SM5.SCOAVersion AS 'SegmentModel5SCOAVersion'
	, SM6.Code AS 'SegmentModel6Code'
	, SM6.NodeGuid AS 'SegmentModel6Guid'
	, SM6.Description AS 'SegmentModel6Description'
	, SM6.SegmentNumber AS 'SegmentModel6SegmentNumber'
	, SM6.AccountNumber AS 'SegmentModel6AccountNumber'
	, SM6.NodeId AS 'SegmentModel6NodeId'
	, SM6.InternalBreakdownNumber AS 'SegmentModel6InternalBreakdownNumber'
	, SM6.BreakDownSegmentParentId AS 'SegmentModel6BreakDownSegmentParentId'
	, SM6.BreakDownSegmentParentGuid AS 'SegmentModel6BreakDownSegmentParentGuid'
	, SM6.SegmentId AS 'SegmentModel6SegmentId'
	, SM6.ParentSCOAId AS 'SegmentModel6ParentSCOAId'
	, SM6.SCOAFile AS 'SegmentModel6SCOAFile'
	, SM6.SCOALevel AS 'SegmentModel6SCOALevel'
	, SM6.VATStatus AS 'SegmentModel6VATStatus'
	, SM6.Principle AS 'SegmentModel6Principle'
	, SM6.BPostingLevel AS 'SegmentModel6BPostingLevel'
	, SM6.SCOAAccount AS 'SegmentModel6SCOAAccount'
	, SM6.BreakDownAllowed AS 'SegmentModel6BreakDownAllowed'
	, SM6.SCOAVersion AS 'SegmentModel6SCOAVersion'
FROM {new AccountExtension(Core).TableName} Accounts
LEFT JOIN {new SegmentModel(Core).TableName}	SM0 ON Accounts.SegmentModel0Id = SM0.ID
LEFT JOIN {new SegmentModel(Core).TableName}	SM1 ON Accounts.SegmentModel1Id = SM1.ID
LEFT JOIN {new SegmentModel(Core).TableName}	SM2 ON Accounts.SegmentModel2Id = SM2.ID
LEFT JOIN {new SegmentModel(Core).TableName}	SM3 ON Accounts.SegmentModel3Id = SM3.ID
LEFT JOIN {new SegmentModel(Core).TableName}	SM4 ON Accounts.SegmentModel4Id = SM4.ID
LEFT JOIN {new SegmentModel(Core).TableName}	SM5 ON Accounts.SegmentModel5Id = SM5.ID
LEFT JOIN {new SegmentModel(Core).TableName}	SM6 ON Accounts.SegmentModel6Id = SM6.ID
";

        /// <summary>
        /// Reuses the full base query and appends only a filter; the id is bound as a parameter
        /// rather than pasted into the text.
        /// </summary>
        private string GetAccountsWithSegmentsForSDBIPQuery =>
            $@"{GetAccountsWithSegmentsQuery}
WHERE SDBIPId = @SDBIPId";

        /// <summary>
        /// Callers must supply the core, because each query and helper depends on it.
        /// </summary>
        public AccountExtensionHelper(Lordenix.LordenixCore core)
        {
            Core = core;
        }

        /// <summary>
        /// Runs the base query with no filter, so every account row in the table is loaded with its
        /// segments.
        /// </summary>
        public IEnumerable<AccountExtension> GetAccountsWithSegments()
        {
            var lookupTable = Core.Database.FillTable(GetAccountsWithSegmentsQuery);

            return DataTableToAccountsList(lookupTable);
        }

        public IEnumerable<AccountExtension> GetAccountsWithSegmentsForSdbip(long sdbipId)
        {
            var lookupTable = Core.Database.FillTable(GetAccountsWithSegmentsForSDBIPQuery,
                new Dictionary<string, object> {{"@SDBIPId", sdbipId}});

            return DataTableToAccountsList(lookupTable);
        }

        /// <summary>
        /// Public so that any table shaped like the base query's result can be converted. An empty
        /// table yields an empty list, and the returned list is fully built before it is handed
        /// back.
        /// </summary>
        public IEnumerable<AccountExtension> DataTableToAccountsList(DataTable table)
        {
            var accountExtensions = new List<AccountExtension>();
            foreach (var row in table.AsEnumerable())
            {
                // A new account per row, filled from the row's own columns before any segment slot
                // is touched.
                var accountExtension = new AccountExtension(Core);
                accountExtension.LoadFromDataRow(row, true);
                // The upper bound of 6 matches the seven joins in the query, so Segment7 to
                // Segment9 are never assigned here even though SetSegmentModelOnAccount accepts
                // them.
                for (var i = 0; i <= 6; i++)
                {
                    SegmentModel segmentModel;
                    // The slot index chooses which aliased column group is read. A new
                    // SegmentHelper is created for each slot of each row, so 100 rows create 700
                    // helpers.
                    new SegmentHelper(Core).LoadSegmentModelFromDataRow(row, i, out segmentModel);
                    SetSegmentModelOnAccount(accountExtension, segmentModel, i);
                }

                accountExtensions.Add(accountExtension);
            }

            return accountExtensions;
        }

        /// <summary>
        /// Returns false only when all four conditions below hold together; in every other case,
        /// including a function segment that still cannot be found, it returns true.
        /// </summary>
        public bool IsFunctionSegmentValid(AccountExtension account)
        {
            var segmentHelper = new SegmentHelper(Core);
            var functionSegment = segmentHelper.GetSegmentFromAccount("Function", account);
            // If the account's segments were not loaded yet, they are loaded once and the lookup
            // is retried. The second result may still be null, and then the type check is skipped.
            if (functionSegment == null)
            {
                account.LoadSegments();
                functionSegment = segmentHelper.GetSegmentFromAccount("Function", account);
            }

            // Settings are read fresh on each call, so a changed ExclusiveCoreNonCoreFunction
            // value takes effect on the next check.
            var settings = new Settings(Core);
            settings.Load();
            // The type check applies only to accounts whose ID is zero or below; accounts with a
            // positive ID pass whatever their function segment.
            if (settings.ExclusiveCoreNonCoreFunction && account.ID <= 0 && functionSegment != null &&
                FunctionSegmentIsWrongType(functionSegment))
                return false;

            return true;
        }

        /// <summary>
        /// Walks the segment setup rows and checks only those whose bForceValue is true, stopping
        /// at the first forced slot that is empty. With no rows, or no forced rows, it returns
        /// true. An idSegmentNo outside 0 to 9 makes GetSegmentModelId throw.
        /// </summary>
        public bool AreAllMandatorySegmentsFilledIn(AccountExtension account)
        {
            foreach (DataRow row in new SegmentSetupExtension(Core).GetTable().Rows)
                if (Convert.ToBoolean(row["bForceValue"]) &&
                    !CheckWhetherMandatorySegmentsAreFilledIn(account, Convert.ToInt32(row["idSegmentNo"])))
                    return false;
            // Reached only when every forced slot holds an id above zero.
            return true;
        }

        /// <summary>
        /// A slot counts as filled only when its id is positive; zero or a negative id counts as
        /// empty.
        /// </summary>
        public bool CheckWhetherMandatorySegmentsAreFilledIn(AccountExtension account, int segmentNumber)
        {
            return GetSegmentModelId(account, segmentNumber) > 0;
        }

        public bool IsAccountUnique(AccountExtension accountExtension)
        {
            var count = Core.Database.RunScalar<int>($"SELECT COALESCE(COUNT(*), 0) FROM {accountExtension.TableName}\r\n" +
                                                     "WHERE SCOAVersion = @SCOAVersion\r\n" +
                                                     "AND SegmentModel0Id = @SegmentModel0Id\r\n" +
                                                     "AND SegmentModel1Id = @SegmentModel1Id\r\n" +
                                                     "AND SegmentModel2Id = @SegmentModel2Id\r\n" +
                                                     "AND SegmentModel3Id = @SegmentModel3Id\r\n" +
                                                     "AND SegmentModel4Id = @SegmentModel4Id\r\n" +
                                                     "AND SegmentModel5Id = @SegmentModel5Id\r\n" +
                                                     "AND SegmentModel6Id = @SegmentModel6Id\r\n" +
                                                     "AND SegmentModel7Id = @SegmentModel7Id\r\n" +
                                                     "AND SegmentModel8Id = @SegmentModel8Id\r\n" +
                                                     "AND SegmentModel9Id = @SegmentModel9Id\r\n" +
                                                     "AND ID <> @ID",
                new Dictionary<string, object>
                {
                    {"@SCOAVersion", accountExtension.SCOAVersion},
                    {"@SegmentModel0Id", accountExtension.SegmentModel0Id},
                    {"@SegmentModel1Id", accountExtension.SegmentModel1Id},
                    {"@SegmentModel2Id", accountExtension.SegmentModel2Id},
                    {"@SegmentModel3Id", accountExtension.SegmentModel3Id},
                    {"@SegmentModel4Id", accountExtension.SegmentModel4Id},
                    {"@SegmentModel5Id", accountExtension.SegmentModel5Id},
                    {"@SegmentModel6Id", accountExtension.SegmentModel6Id},
                    {"@SegmentModel7Id", accountExtension.SegmentModel7Id},
                    {"@SegmentModel8Id", accountExtension.SegmentModel8Id},
                    {"@SegmentModel9Id", accountExtension.SegmentModel9Id},
                    {"@ID", accountExtension.ID}
                });

            // Any count above zero means another row already holds this exact combination, so the
            // account is not unique.
            return count == 0;
        }

        /// <summary>
        /// Translates a slot number into the matching SegmentModelNId property. Any number outside
        /// 0 to 9 throws; for example, 10 raises "Segment no 10 out of bounds".
        /// </summary>
        public long GetSegmentModelId(AccountExtension account, int segmentNumber)
        {
            switch (segmentNumber)
            {
                case 0:
                    return account.SegmentModel0Id;
                case 1:
                    return account.SegmentModel1Id;
                case 2:
                    return account.SegmentModel2Id;
                case 3:
                    return account.SegmentModel3Id;
                case 4:
                    return account.SegmentModel4Id;
                case 5:
                    return account.SegmentModel5Id;
                case 6:
                    return account.SegmentModel6Id;
                case 7:
                    return account.SegmentModel7Id;
                case 8:
                    return account.SegmentModel8Id;
                case 9:
                    return account.SegmentModel9Id;
                default:
                    throw new BudgetModuleException($"Segment no {segmentNumber} out of bounds");
            }
        }

        /// <summary>
        /// Splits SCOAAccount on ':' and uses part 1 as the function key and part 2 for the mapping
        /// type, so the value needs at least three parts; "A:B:C" gives key "B" and type text "C".
        /// The first selection entry whose Function matches and whose Type is not Both decides the
        /// result: true when its type differs from the mapped type. Entries marked Both are
        /// skipped. If no entry decides, the segment is treated as the right type.
        /// </summary>
        private bool FunctionSegmentIsWrongType(SegmentModel functionSegment)
        {
            var result = new SegmentHelper(Core).GetFunctionCoreNonCoreSelection();
            var functionSegments = functionSegment.SCOAAccount.Split(':');
            foreach (var entry in result)
                if (entry.Function == functionSegments[1] &&
                    entry.Type != Enums.Enums.CoreNonCoreMappingType.Both)
                    return entry.Type != new SegmentHelper(Core).GetMappingType(functionSegments[2]);

            return false;
        }

        /// <summary>
        /// Counterpart of GetSegmentModelId for the loaded segment objects. Unlike that method, a
        /// slot number outside 0 to 9 matches no case and silently changes nothing instead of
        /// throwing.
        /// </summary>
        private void SetSegmentModelOnAccount(AccountExtension accountExtension, SegmentModel segmentModel, int i)
        {
            switch (i)
            {
                case 0:
                    accountExtension.Segment0 = segmentModel;
                    break;
                case 1:
                    accountExtension.Segment1 = segmentModel;
                    break;
                case 2:
                    accountExtension.Segment2 = segmentModel;
                    break;
                case 3:
                    accountExtension.Segment3 = segmentModel;
                    break;
                case 4:
                    accountExtension.Segment4 = segmentModel;
                    break;
                case 5:
                    accountExtension.Segment5 = segmentModel;
                    break;
                case 6:
                    accountExtension.Segment6 = segmentModel;
                    break;
                case 7:
                    accountExtension.Segment7 = segmentModel;
                    break;
                case 8:
                    accountExtension.Segment8 = segmentModel;
                    break;
                case 9:
                    accountExtension.Segment9 = segmentModel;
                    break;
            }
        }
    }
}
