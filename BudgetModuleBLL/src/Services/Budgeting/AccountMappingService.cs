/*
 * Lists the accounts of one SCOA version with their seven segment models flattened into one row,
 * and looks up target segments from earlier account mappings or from the SCOA database's mapping
 * table. It also saves an account for a given version and builds a mapping report. Most queries
 * run through the LordenixCore passed to the constructor, but the SCOA mapping lookups use the
 * database returned by ScoaDatabaseHelper. MunicipalSettings is loaded fresh in each method that
 * needs the current DORDERA or Sage version, so a settings change takes effect on the next call.
 * SaveAccount writes the account data first, then the segments, then the extension version row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lordenix;
using ElriDex.Helpers;
using ElriDex.Models;
using ElriDex.Models.Exceptions;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Models.Budgeting;

namespace BudgetModule.BLL.Services.Budgeting
{
	public class AccountMappingService
	{
		/// <summary>
		/// Engine shared by every method for database access; helpers and other services are built
		/// from it on each call.
		/// </summary>
		private readonly LordenixCore Core;

		/// <summary>
		/// Stores the core only; no query runs until a method is called.
		/// </summary>
		public AccountMappingService(LordenixCore core)
		{
			Core = core;
		}

		/// <summary>
		/// Base SELECT for GetAccountsToMap. It joins each account version row to its segment
		/// models 0 to 6 and to the all-versions records for segments 0 to 5. Aliases carry the
		/// segment index so that seven sets of same-named columns fit in one flat row. Segments 0
		/// to 5 match on code and the account's SCOAVersion, while segment 6 matches on code alone.
		/// The text ends in a newline with no WHERE, so callers append their own joins and then
		/// their WHERE.
		/// </summary>
		private string GetAccountsToMapQueryBase => 
			@"SELECT FromAccounts.*
	, SM0.ID AS 'SegmentModel0Id'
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
	, SMAV0.AccountNumberPrefix AS 'SegmentModelAllVersions0AccountNumberPrefix'
	, SMAV0.Active AS 'SegmentModelAllVersions0Active'
	, SMAV0.ID AS 'SegmentModelAllVersions0Id'
	, SMAV0.ShortCode AS 'SegmentModelAllVersions0ShortCode'
	, SMAV0.ShortDesc0 AS 'SegmentModelAllVersions0ShortDesc0'
	, SMAV0.ShortDesc1 AS 'SegmentModelAllVersions0ShortDesc1'
	, SMAV0.ShortDesc2 AS 'SegmentModelAllVersions0ShortDesc2'
	, SMAV0.ShortDesc3 AS 'SegmentModelAllVersions0ShortDesc3'
	, SMAV0.ShortDesc4 AS 'SegmentModelAllVersions0ShortDesc4'
	, SMAV0.ShortDescription AS 'SegmentModelAllVersions0ShortDescription'
	, SM1.ID AS 'SegmentModel1Id'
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
	, SMAV1.AccountNumberPrefix AS 'SegmentModelAllVersions1AccountNumberPrefix'
	, SMAV1.Active AS 'SegmentModelAllVersions1Active'
	, SMAV1.ID AS 'SegmentModelAllVersions1Id'
	, SMAV1.ShortCode AS 'SegmentModelAllVersions1ShortCode'
	, SMAV1.ShortDesc0 AS 'SegmentModelAllVersions1ShortDesc0'
	, SMAV1.ShortDesc1 AS 'SegmentModelAllVersions1ShortDesc1'
	, SMAV1.ShortDesc2 AS 'SegmentModelAllVersions1ShortDesc2'
	, SMAV1.ShortDesc3 AS 'SegmentModelAllVersions1ShortDesc3'
	, SMAV1.ShortDesc4 AS 'SegmentModelAllVersions1ShortDesc4'
	, SMAV1.ShortDescription AS 'SegmentModelAllVersions1ShortDescription'
	, SM2.ID AS 'SegmentModel2Id'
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
	, SMAV2.AccountNumberPrefix AS 'SegmentModelAllVersions2AccountNumberPrefix'
	, SMAV2.Active AS 'SegmentModelAllVersions2Active'
	, SMAV2.ID AS 'SegmentModelAllVersions2Id'
	, SMAV2.ShortCode AS 'SegmentModelAllVersions2ShortCode'
	, SMAV2.ShortDesc0 AS 'SegmentModelAllVersions2ShortDesc0'
	, SMAV2.ShortDesc1 AS 'SegmentModelAllVersions2ShortDesc1'
	, SMAV2.ShortDesc2 AS 'SegmentModelAllVersions2ShortDesc2'
	, SMAV2.ShortDesc3 AS 'SegmentModelAllVersions2ShortDesc3'
	, SMAV2.ShortDesc4 AS 'SegmentModelAllVersions2ShortDesc4'
	, SMAV2.ShortDescription AS 'SegmentModelAllVersions2ShortDescription'
	, SM3.ID AS 'SegmentModel3Id'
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
	, SMAV3.AccountNumberPrefix AS 'SegmentModelAllVersions3AccountNumberPrefix'
	, SMAV3.Active AS 'SegmentModelAllVersions3Active'
	, SMAV3.ID AS 'SegmentModelAllVersions3Id'
	, SMAV3.ShortCode AS 'SegmentModelAllVersions3ShortCode'
	, SMAV3.ShortDesc0 AS 'SegmentModelAllVersions3ShortDesc0'
	, SMAV3.ShortDesc1 AS 'SegmentModelAllVersions3ShortDesc1'
	, SMAV3.ShortDesc2 AS 'SegmentModelAllVersions3ShortDesc2'
	, SMAV3.ShortDesc3 AS 'SegmentModelAllVersions3ShortDesc3'
	, SMAV3.ShortDesc4 AS 'SegmentModelAllVersions3ShortDesc4'
	, SMAV3.ShortDescription AS 'SegmentModelAllVersions3ShortDescription'
	, SM4.ID AS 'SegmentModel4Id'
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
	, SMAV4.AccountNumberPrefix AS 'SegmentModelAllVersions4AccountNumberPrefix'
	, SMAV4.Active AS 'SegmentModelAllVersions4Active'
	, SMAV4.ID AS 'SegmentModelAllVersions4Id'
	, SMAV4.ShortCode AS 'SegmentModelAllVersions4ShortCode'
	, SMAV4.ShortDesc0 AS 'SegmentModelAllVersions4ShortDesc0'
	, SMAV4.ShortDesc1 AS 'SegmentModelAllVersions4ShortDesc1'
	, SMAV4.ShortDesc2 AS 'SegmentModelAllVersions4ShortDesc2'
	, SMAV4.ShortDesc3 AS 'SegmentModelAllVersions4ShortDesc3'
	, SMAV4.ShortDesc4 AS 'SegmentModelAllVersions4ShortDesc4'
	, SMAV4.ShortDescription AS 'SegmentModelAllVersions4ShortDescription'
	, SM5.Description AS 'SegmentModel5Description'
	, SM5.ID AS 'SegmentModel5Id'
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
	, SMAV5.AccountNumberPrefix AS 'SegmentModelAllVersions5AccountNumberPrefix'
	, SMAV5.Active AS 'SegmentModelAllVersions5Active'
	, SMAV5.ID AS 'SegmentModelAllVersions5Id'
	, SMAV5.ShortCode AS 'SegmentModelAllVersions5ShortCode'
	, SMAV5.ShortDesc0 AS 'SegmentModelAllVersions5ShortDesc0'
	, SMAV5.ShortDesc1 AS 'SegmentModelAllVersions5ShortDesc1'
	, SMAV5.ShortDesc2 AS 'SegmentModelAllVersions5ShortDesc2'
	, SMAV5.ShortDesc3 AS 'SegmentModelAllVersions5ShortDesc3'
	, SMAV5.ShortDesc4 AS 'SegmentModelAllVersions5ShortDesc4'
	, SMAV5.ShortDescription AS 'SegmentModelAllVersions5ShortDescription'
	, SM6.ID AS 'SegmentModel6Id'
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
FROM _as_DORDERA_AccountExtensionAllVersions FromAccounts
LEFT JOIN _as_DORDERA_SegmentModel	SM0 ON FromAccounts.SegmentModel0Code = SM0.Code AND FromAccounts.SCOAVersion = SM0.SCOAVersion
LEFT JOIN _as_DORDERA_SegmentModel	SM1 ON FromAccounts.SegmentModel1Code = SM1.Code AND FromAccounts.SCOAVersion = SM1.SCOAVersion
LEFT JOIN _as_DORDERA_SegmentModel	SM2 ON FromAccounts.SegmentModel2Code = SM2.Code AND FromAccounts.SCOAVersion = SM2.SCOAVersion
LEFT JOIN _as_DORDERA_SegmentModel	SM3 ON FromAccounts.SegmentModel3Code = SM3.Code AND FromAccounts.SCOAVersion = SM3.SCOAVersion
LEFT JOIN _as_DORDERA_SegmentModel	SM4 ON FromAccounts.SegmentModel4Code = SM4.Code AND FromAccounts.SCOAVersion = SM4.SCOAVersion
LEFT JOIN _as_DORDERA_SegmentModel	SM5 ON FromAccounts.SegmentModel5Code = SM5.Code AND FromAccounts.SCOAVersion = SM5.SCOAVersion
LEFT JOIN _as_DORDERA_SegmentModel	SM6 ON FromAccounts.SegmentModel6Code = SM6.Code
LEFT JOIN _as_DORDERA_SegmentModelAllVersions	SMAV0 ON FromAccounts.SegmentModel0Code = SMAV0.Code AND FromAccounts.SCOAVersion = SMAV0.SCOAVersion
LEFT JOIN _as_DORDERA_SegmentModelAllVersions	SMAV1 ON FromAccounts.SegmentModel1Code = SMAV1.Code AND FromAccounts.SCOAVersion = SMAV1.SCOAVersion
LEFT JOIN _as_DORDERA_SegmentModelAllVersions	SMAV2 ON FromAccounts.SegmentModel2Code = SMAV2.Code AND FromAccounts.SCOAVersion = SMAV2.SCOAVersion
LEFT JOIN _as_DORDERA_SegmentModelAllVersions	SMAV3 ON FromAccounts.SegmentModel3Code = SMAV3.Code AND FromAccounts.SCOAVersion = SMAV3.SCOAVersion
LEFT JOIN _as_DORDERA_SegmentModelAllVersions	SMAV4 ON FromAccounts.SegmentModel4Code = SMAV4.Code AND FromAccounts.SCOAVersion = SMAV4.SCOAVersion
LEFT JOIN _as_DORDERA_SegmentModelAllVersions	SMAV5 ON FromAccounts.SegmentModel5Code = SMAV5.Code AND FromAccounts.SCOAVersion = SMAV5.SCOAVersion
";

		/// <summary>
		/// Returns every account row of version fromScoa, or, with excludeMappedAccounts, only
		/// those whose AccountExtensionId has no row yet in version toScoa. Example: an extension
		/// with rows in versions 5 and 6 is left out for 5 to 6 when excluding, but kept when not.
		/// </summary>
		public ActionResult<IEnumerable<AccountExtensionAllVersions>> GetAccountsToMap(int fromScoa, int toScoa, bool excludeMappedAccounts)
		{
			string query;
			if (excludeMappedAccounts)
			{
				// The extra LEFT JOIN must come after the base joins and before the WHERE. The
				// ToAccounts.ID is null test keeps just the accounts that lack a target row.
				query = GetAccountsToMapQueryBase + @"
LEFT JOIN _as_DORDERA_AccountExtensionAllVersions ToAccounts ON ToAccounts.AccountExtensionId = FromAccounts.AccountExtensionId AND ToAccounts.SCOAVersion = @toScoa
WHERE FromAccounts.SCOAVersion = @fromScoa AND ToAccounts.ID is null";
			}
			else
			{
				// Without exclusion, @toScoa is still passed below, but nothing in this text reads
				// it.
				query = GetAccountsToMapQueryBase + @"
				WHERE FromAccounts.SCOAVersion = @fromScoa";
			}
			

			var table = Core.Database.FillTable(query,
				new Dictionary<string, object>()
				{
					{"@fromScoa", fromScoa},
					{"@toScoa", toScoa}
				});

			// Turns each row into an account with its segment objects, keeping the row order of
			// the query.
			var models = LoadAccountsFromTable(table);

			return models.ReturnValid();
		}

		/// <summary>
		/// Finds how a segment code was mapped before. Among accounts of fromScoa that use
		/// fromSegmentCode in any of segments 0 to 5, it takes the newest toScoa row of the same
		/// account extension by CreationDate and reads the code at segmentNumber. Example: segment
		/// 2, code "X", versions 5 to 6 returns the segment whose code is SegmentModel2Code on the
		/// latest version-6 row of such an account. A segmentNumber outside 0 to 6 makes the CASE
		/// yield NULL, so nothing matches and the method returns null.
		/// </summary>
		public SegmentModel GetPreviousMapping(int segmentNumber, string fromSegmentCode, int fromScoa, int toScoa)
		{
			// Table names come from model instances; only the two versions, the code and the
			// segment number go in as parameters.
			var table = Core.Database.FillTable($@"DECLARE @ToCode VARCHAR(MAX) = ( SELECT TOP 1
	CASE 
		WHEN @SegmentNumber = 0 THEN SegmentModel0Code
		WHEN @SegmentNumber = 1 THEN SegmentModel1Code
		WHEN @SegmentNumber = 2 THEN SegmentModel2Code
		WHEN @SegmentNumber = 3 THEN SegmentModel3Code
		WHEN @SegmentNumber = 4 THEN SegmentModel4Code
		WHEN @SegmentNumber = 5 THEN SegmentModel5Code
		WHEN @SegmentNumber = 6 THEN SegmentModel6Code
	END
FROM {new AccountExtensionAllVersions().TableName}
WHERE AccountExtensionId IN (
	SELECT AccountExtensionId FROM {new AccountExtensionAllVersions().TableName}
	WHERE SCOAVersion = @FromScoa
	AND ( SegmentModel0Code = @Code
		OR SegmentModel1Code = @Code
		OR SegmentModel2Code = @Code
		OR SegmentModel3Code = @Code
		OR SegmentModel4Code = @Code
		OR SegmentModel5Code = @Code
	)
) AND SCOAVersion = @ToScoa
ORDER BY CreationDate DESC )

SELECT CAST(0 AS BIGINT) AS ID
	, GETDATE() AS CreationDate
	, GETDATE() AS LastUpdateDate
	, @ToCode AS 'Code'
	, SMAV.NodeGuid
	, SMAV.Description
	, SM.SegmentNumber
	, SMAV.AccountNumber
	, SMAV.InternalBreakdownNumber
	, SMAV.BreakDownSegmentParentId
	, SMAV.BreakDownSegmentParentGuid
	, SMAV.SCOAFile
	, SM.SCOALevel
	, SM.VATStatus
	, SM.Principle
	, SM.BPostingLevel
	, SMAV.SCOAAccount
	, SM.BreakDownAllowed
	, SMAV.SCOAVersion
FROM {new SegmentModelAllVersions(Core).TableName} SMAV
LEFT JOIN {new SegmentModel(Core).TableName} SM ON SMAV.Code = SM.Code
WHERE SMAV.Code = @ToCode AND SMAV.SCOAVersion = @ToScoa",
				new Dictionary<string, object>
				{
					{"@FromScoa", fromScoa},
					{"@ToScoa", toScoa},
					{"@Code", fromSegmentCode},
					{"@SegmentNumber", segmentNumber }
				});

			// Zero rows means no earlier mapping was found, or the found code has no all-versions
			// record in toScoa.
			if (table.Rows.Count == 0)
			{
				return null;
			}

			// The query returns ID 0 and its own current time for both dates, so the result is a
			// new object filled from target version data rather than a stored segment row.
			var segment = new SegmentModel();
			// Only the first row is read, since the LEFT JOIN on code alone may match more than
			// one SegmentModel row.
			segment.LoadFromDataRow(table.Rows[0]);
			// Overwritten with the caller's index because SM.SegmentNumber comes from a LEFT JOIN
			// and can be null.
			segment.SegmentNumber = segmentNumber;
			// Uses the version and account number just loaded, so LoadFromDataRow must run first.
			segment.SegmentKeys = new DefaultsHelper(Core).GetSegmentTreeForAccountNumber(segment.SCOAVersion, segment.AccountNumber);

			return segment;
		}

		/// <summary>
		/// Looks up the SCOA database's mapping for a segment code between two internal version
		/// numbers. Only the part before the first hyphen is used: "AB12-3" becomes "AB12", and a
		/// code without a hyphen is kept whole. Both versions are turned into SCOA table names, the
		/// code's SCOAID is read from the source table by ShortCode, and the mapping rows for that
		/// ID are returned. If none exist, one row with MappingType 'No Mapping' is built instead.
		/// fromSegmentCode must not be null, since Contains is called on it before any query runs.
		/// </summary>
		public ScoaMapping GetScoaMapping(string fromSegmentCode, int fromScoa, int toScoa)
		{
			// Assumes everything before the hyphen is the SCOA code. This is how we want to store things.
			// If we don't, we risk mapping things to the same segment code in different segment numbers
			fromSegmentCode = fromSegmentCode.Contains('-')
					? fromSegmentCode.Substring(0, fromSegmentCode.IndexOf('-'))
					: fromSegmentCode;

			// The mapping tables are read from the SCOA database, not from Core.Database.
			var scoaDb = new ScoaDatabaseHelper(Core).GetScoaDb(Core);
			// Table names come from _as_SCOA_ScoaVersions and are spliced into the dynamic SQL;
			// the code and both names also go in as sp_executesql parameters. If ShortCode matches
			// nothing, @ScoaFromId is NULL, IF EXISTS is false, and the fallback row carries a
			// null SCOAID_From.
			var table = scoaDb.FillTable(@"
DECLARE @FromTable VARCHAR(MAX) = ( select ScoaTableName from _as_SCOA_ScoaVersions WHERE InternalVersion = @FromVersion )
DECLARE @ToTable VARCHAR(MAX) = ( select ScoaTableName from _as_SCOA_ScoaVersions WHERE InternalVersion = @ToVersion )

DECLARE @SQL NVARCHAR(MAX) = N'
DECLARE @ScoaFromId uniqueidentifier = (select SCOAID FROM ' + @FromTable + ' WHERE ShortCode = @FromSegmentCode)

IF EXISTS ( SELECT * FROM SCOAMapping WHERE FromVersion = @FromTable
	AND ToVersion = @ToTable
	AND SCOAID_From = @ScoaFromId )
BEGIN
	SELECT * FROM SCOAMapping
	WHERE FromVersion = @FromTable
		AND ToVersion = @ToTable
		AND SCOAID_From = @ScoaFromId
END
ELSE
BEGIN
	SELECT @ScoaFromId AS SCOAID_From,
		''00000000-0000-0000-0000-000000000000'' AS SCOAID_To,
		''No Mapping'' AS MappingType,
		@FromTable AS FromVersion,
		@ToTable AS ToVersion
END'

EXEC sp_executesql @SQL, N'@FromTable VARCHAR(MAX), @ToTable VARCHAR(MAX), @FromSegmentCode NVARCHAR(MAX)', @FromTable, @ToTable, @FromSegmentCode
",
				new Dictionary<string, object>
				{
					{"@FromVersion", fromScoa},
					{"@ToVersion", toScoa},
					{"@FromSegmentCode", fromSegmentCode}
				});

			// Several mapping rows for one source ID cannot be reduced to a single result, so they
			// raise an error instead of one being picked.
			if (table.Rows.Count > 1)
			{
				throw new BudgetModuleException($"An ambiguous mapping exists from version {fromScoa} to {toScoa} for segment {fromSegmentCode}");
			}

			// Reads the first row only. A null SCOAID_From becomes empty text, and the Guid
			// constructor throws FormatException on it.
			return new ScoaMapping
			{
				FromVersion = table.Rows[0].FieldOrDefault<string>("FromVersion"),
				ToVersion = table.Rows[0].FieldOrDefault<string>("ToVersion"),
				SCOAID_From = new Guid(table.Rows[0]["SCOAID_From"].ToString()),
				SCOAID_To = new Guid(table.Rows[0]["SCOAID_To"].ToString()),
				MappingType = table.Rows[0]["MappingType"].ToString()
			};
		}

		/// <summary>
		/// True only when all seven segment codes, segment 6 included, are non-blank; whitespace
		/// counts as blank. LoadAccountsFromTable treats segment 6 as optional, so a loaded account
		/// can fail this check.
		/// </summary>
		public bool CheckAllSegmentsFilledIn(AccountExtensionAllVersions accountExtensionAllVersions)
		{
			return !string.IsNullOrWhiteSpace(accountExtensionAllVersions.SegmentModel0Code)
				&& !string.IsNullOrWhiteSpace(accountExtensionAllVersions.SegmentModel1Code)
				&& !string.IsNullOrWhiteSpace(accountExtensionAllVersions.SegmentModel2Code)
				&& !string.IsNullOrWhiteSpace(accountExtensionAllVersions.SegmentModel3Code)
				&& !string.IsNullOrWhiteSpace(accountExtensionAllVersions.SegmentModel4Code)
				&& !string.IsNullOrWhiteSpace(accountExtensionAllVersions.SegmentModel5Code)
				&& !string.IsNullOrWhiteSpace(accountExtensionAllVersions.SegmentModel6Code);
		}

		/// <summary>
		/// Runs the _as_sp_AutoCertainMapper procedure between two adjacent versions, but only
		/// after two guards pass.
		/// </summary>
		public void RunAutoCertainMapping(int fromVersion, int toVersion)
		{
			// Passes only when the versions differ by exactly one in either direction. Example: 4
			// to 5 and 5 to 4 pass, while 4 to 6 and 4 to 4 throw.
			if (toVersion - fromVersion != 1 && fromVersion - toVersion != 1)
			{
				throw new ValidationException(
					"Automapping can only be run when mapping to a version exactly one higher or one version lower than the version being mapped from.");
			}

			// Loaded on each call, so the guard reads the versions in use at this moment.
			var settings = new MunicipalSettings();
			settings.Load();
			// The target must not be the version in current use on either side, DORDERA or Sage, so
			// live accounts are never overwritten by the procedure.
			if (settings.CurrentDorderaSCOAVersionId == toVersion || settings.CurrentSageSCOAVersionId == toVersion)
			{
				throw new ValidationException(
					"Cannot run the automapping procedure when mapping to an active SCOA Version");
			}

			// The mapping itself happens inside the procedure; this method returns nothing and
			// reports no counts.
			Core.Database.Run(
				"EXEC _as_sp_AutoCertainMapper @fromVersion, @toVersion",
				new Dictionary<string, object>
				{
					{"fromVersion", fromVersion},
					{"toVersion", toVersion}
				});
		}

		/// <summary>
		/// Saves one account for one SCOA version. It validates the account twice, sets the Active
		/// flag, copies the IDs of existing rows, and writes either the live AccountExtension or
		/// the AccountsAllVersions row. It then writes the segments and, last, the extension
		/// version row. It returns true whenever it finishes; every failure surfaces as an
		/// exception.
		/// </summary>
		public bool SaveAccount(AccountExtensionAllVersions accountExtensionAllVersions)
		{
			var validationResult = new AccountExtensionAllVersionsService(Core).ValidateSave(accountExtensionAllVersions);
			// Service validation runs before anything is written.
			if (!validationResult.Valid)
			{
				throw new ValidationException(validationResult.Messages);
			}

			var settings = new MunicipalSettings();
			settings.Load();

			// An account is active only when its version equals the current DORDERA version. The flag
			// picks the save path below and is stored with the segments.
			accountExtensionAllVersions.Active = settings.CurrentDorderaSCOAVersionId ==
									accountExtensionAllVersions.SCOAVersion;

			// A second object, for the AccountsAllVersions table, is made from the extension and
			// then validated on its own.
			var accountAllVersions = new AccountsAllVersions().LoadFromAccountExtensionAllVersions(accountExtensionAllVersions);

			var validationErrors = accountAllVersions.GetValidationErrors();
			if (validationErrors.HasErrors())
			{
				throw new ValidationException(validationErrors);
			}

			//update mode
			var existingAccount = new AccountExtensionAllVersions(Core).GetList<AccountExtensionAllVersions>(new Dictionary<string, object>
			{
				{ "SCOAVersion", accountExtensionAllVersions.SCOAVersion },
				{ "AccountExtensionId", accountExtensionAllVersions.AccountExtensionId }
			}).FirstOrDefault();
			// A match on SCOAVersion plus AccountExtensionId makes this an update, so the existing
			// row's ID is copied onto the object. The AccountsAllVersions row, matched by
			// SCOAVersion and AccountLink, is looked up only when the extension row already
			// exists.
			if (existingAccount != null)
			{
				accountExtensionAllVersions.ID = existingAccount.ID;
				var existingAccountDordera = new AccountsAllVersions().GetList<AccountsAllVersions>(new Dictionary<string, object>
				{
					{ "SCOAVersion", accountAllVersions.SCOAVersion },
					{ "AccountLink", accountAllVersions.AccountLink }
				}).FirstOrDefault();
				if (existingAccountDordera != null)
				{
					accountAllVersions.ID = existingAccountDordera.ID;
				}
			}

			// An active account updates the live AccountExtension row, loaded by
			// AccountExtensionId and marked ReOpened, and the AccountsAllVersions object prepared
			// above is not saved. An inactive account writes only the AccountsAllVersions row.
			if (accountExtensionAllVersions.Active)
			{
				var account = new AccountExtension(Core).LoadById<AccountExtension>(accountExtensionAllVersions.AccountExtensionId);
				UpdateFromAllVersions(account, accountExtensionAllVersions);
				account.Status = Enums.Enums.AccountStatus.ReOpened;
				account.Save(false);
			}
			else
			{
				accountAllVersions.Save(false);
			}

			//Segments
			for (var i = 0; i <= 6; i++)
			{
				// Segments 0 to 5 go to the all-versions segment table under the same Active rule;
				// segment 6 goes to the segment model table.
				var segmentModel = accountExtensionAllVersions.GetSegmentModel(i);
				if (i < 6)
				{
					var segModelAllVersions = new SegmentModelAllVersions().LoadFromSegmentModel(segmentModel);
					segModelAllVersions.Active = settings.CurrentDorderaSCOAVersionId == accountExtensionAllVersions.SCOAVersion;
					segModelAllVersions.LoadSCOADetails();
					// A segment that fails validation is skipped without an error, and the loop
					// moves on to the next index.
					if (!segModelAllVersions.GetValidationErrors().HasErrors())
					{
						segModelAllVersions.Save(false);
					}

				}
				else
				{
					// Segment 6 is stored under version 1, and only when no row with its code
					// exists. This matches the account query, which joins SM6 on code alone.
					segmentModel.SCOAVersion = 1;
					segmentModel.SaveIfNotExists(new[] { "Code" });
				}
			}

			// The extension version row is saved last, after all its segments.
			new AccountExtensionAllVersionsService(Core).Save(accountExtensionAllVersions);

			return true;
		}

		/// <summary>
		/// Builds one report per account in the current DORDERA version. AllAccountsMapped holds when
		/// that account extension has exactly one row per SCOA version. Example: with 3 versions
		/// and rows in 3 versions, it is true; with rows in 2 versions, it is false. The result is
		/// a deferred LINQ query, so each enumeration rebuilds the reports and recounts.
		/// </summary>
		public IEnumerable<AccountMappingReport> GetReport()
		{
			var settings = new MunicipalSettings();
			settings.Load();

			// The inner joins drop version rows whose account extension or SDBIP record is
			// missing. Such accounts appear neither as reports nor in any MappedAccounts count.
			var query = @"select aeav.*, sdbip.Code as SdbipCode from " + new AccountExtensionAllVersions(Core).TableName + @" aeav
				inner join " + new AccountExtension(Core).TableName + @" ae
				on ae.ID = aeav.AccountExtensionId
				inner join " + new Sdbip().TableName + @" sdbip
				on ae.SdbipId = sdbip.ID";

			// The database is read here, once per call. Later enumerations of the result reuse
			// this snapshot and the version count below.
			var table = Core.Database.FillTable(query);

			// Keys are loaded account rows and values are their SDBIP codes. All rows of one
			// extension share one code, because each row joins through the same AccountExtension
			// row.
			var dictAccountExtensionSdbip = table.AsEnumerable().ToDictionary(row =>
			{
				var aeav = new AccountExtensionAllVersions(Core);
				aeav.LoadFromDataRow(row);
				return aeav;
			}, row => row.FieldOrDefault<string>("SdbipCode"));

			// Counts every SCOA version in the SCOA database, not only the versions that have
			// accounts.
			var numberOfScoaVersions = new ScoaDatabaseHelper(Core).GetScoaDb(Core)
				.RunScalar<int>("SELECT COUNT(*) FROM _as_SCOA_ScoaVersions");

			var query2 = dictAccountExtensionSdbip.Keys
				.Where(account => account.SCOAVersion == settings.CurrentDorderaSCOAVersionId)
				.Select(account => new AccountMappingReport(account))
				.Select(report =>
				{
					// Scans the whole dictionary for each report, so the work grows with the
					// square of the row count.
					report.SdbipCode = dictAccountExtensionSdbip
						.FirstOrDefault(x => x.Key.AccountExtensionId == report.AccountExtensionId).Value;
					return report;
				})
				.Select(report =>
				{
					// A lazy filter over all rows of this extension, the current version's own row
					// included.
					report.MappedAccounts =
						dictAccountExtensionSdbip.Keys.Where(account => account.AccountExtensionId == report.AccountExtensionId);
					return report;
				})
				.Select(report =>
				{
					// A count above the version total, such as from duplicate rows in one version,
					// also gives false.
					report.AllAccountsMapped = report.MappedAccounts.Count() == numberOfScoaVersions;
					return report;
				});

			return query2;
		}

		/// <summary>
		/// Copies the name, description and segment IDs from a version row onto the live account
		/// without saving it; SaveAccount saves it afterwards. Segments 0 to 5 are saved or found
		/// under the row's SCOAVersion, while segment 6 is looked up by code alone, with no
		/// version.
		/// </summary>
		internal void UpdateFromAllVersions(AccountExtension account, AccountExtensionAllVersions accountExtensionAllVersions)
		{
			account.Name = accountExtensionAllVersions.Name;
			account.Description = accountExtensionAllVersions.Description;
			account.SegmentModel0Id =
					Helpers.SegmentSaveHelper.SaveSegmentOrRetrieveId(Core, accountExtensionAllVersions.Segment0, accountExtensionAllVersions.SCOAVersion);
			account.SegmentModel1Id =
					Helpers.SegmentSaveHelper.SaveSegmentOrRetrieveId(Core, accountExtensionAllVersions.Segment1, accountExtensionAllVersions.SCOAVersion);
			account.SegmentModel2Id =
					Helpers.SegmentSaveHelper.SaveSegmentOrRetrieveId(Core, accountExtensionAllVersions.Segment2, accountExtensionAllVersions.SCOAVersion);
			account.SegmentModel3Id =
					Helpers.SegmentSaveHelper.SaveSegmentOrRetrieveId(Core, accountExtensionAllVersions.Segment3, accountExtensionAllVersions.SCOAVersion);
			account.SegmentModel4Id =
					Helpers.SegmentSaveHelper.SaveSegmentOrRetrieveId(Core, accountExtensionAllVersions.Segment4, accountExtensionAllVersions.SCOAVersion);
			account.SegmentModel5Id =
					Helpers.SegmentSaveHelper.SaveSegmentOrRetrieveId(Core, accountExtensionAllVersions.Segment5, accountExtensionAllVersions.SCOAVersion);
			account.SegmentModel6Id =
					new SegmentHelper(Core).GetMscSegmentModel(accountExtensionAllVersions.SegmentModel6Code).ID;

		}

		/// <summary>
		/// Builds one account per row together with its segment objects. SegmentList always gets
		/// the all-versions segments for indexes 0 to 5, and index 6 only when SegmentModel6Code is
		/// non-blank, so it holds six or seven entries.
		/// </summary>
		private IEnumerable<AccountExtensionAllVersions> LoadAccountsFromTable(System.Data.DataTable table)
		{
			var accounts = new List<AccountExtensionAllVersions>();

			foreach (var row in table.AsEnumerable())
			{
				var accountExtensionAllVersions = new AccountExtensionAllVersions(Core);
				accountExtensionAllVersions.LoadFromDataRow(row);
				accountExtensionAllVersions.SegmentList = new List<SegmentModelAllVersions>();

				for (int i = 0; i <= 6; i++)
				{
					// Reads segment index i out of the flat row produced by the base query.
					new SegmentHelper(Core).LoadSegmentModelAndAllVersionsFromDataRow(row, i,
						out SegmentModel segmentModelMultiScoa, out SegmentModelAllVersions segmentModelAllVersions);

					// Index 6 reaches the switch but sets nothing, so Segment6 is not assigned
					// here.
					SetSegmentModelOnAccount(accountExtensionAllVersions, segmentModelMultiScoa, i);

					if (i < 6 || !string.IsNullOrWhiteSpace(accountExtensionAllVersions.SegmentModel6Code))
					{
						accountExtensionAllVersions.SegmentList.Add(segmentModelAllVersions);
					}
				}

				accounts.Add(accountExtensionAllVersions);
			}
			return accounts;
		}

		/// <summary>
		/// Assigns the segment model to Segment0 through Segment5 by index; any other index, 6
		/// included, changes nothing.
		/// </summary>
		private void SetSegmentModelOnAccount(AccountExtensionAllVersions allVersions, SegmentModel segmentModel, int i)
		{
			switch (i)
			{
				case 0:
					allVersions.Segment0 = segmentModel;
					break;
				case 1:
					allVersions.Segment1 = segmentModel;
					break;
				case 2:
					allVersions.Segment2 = segmentModel;
					break;
				case 3:
					allVersions.Segment3 = segmentModel;
					break;
				case 4:
					allVersions.Segment4 = segmentModel;
					break;
				case 5:
					allVersions.Segment5 = segmentModel;
					break;
			}
		}
	}
}
