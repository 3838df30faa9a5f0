/*
 * Checks account extension records for clashes within one SCOA version, checks that every forced
 * segment has a code, and builds display strings from segment short descriptions. The three clash
 * checks each run one COUNT query on the table named by the record's TableName, using the core
 * from ModelCoreProviderHelper. Each of them leaves out the record's own ID, so saving an existing
 * record does not make it clash with itself. AreAllMandatorySegmentsFilledIn reads the segment
 * setup rows and maps each forced segment number to one of the ten segment code properties.
 */
using Lordenix;
using Lordenix.Helpers;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Models.Budgeting;
using System.Collections.Generic;
using System.Data;

namespace BudgetModule.BLL.Helpers
{
	public static class AccountExtensionAllVersionsHelper
	{

		/// <summary>
		/// Returns true when another row in the same SCOA version already has this Name, so
		/// renaming a record to its current name passes.
		/// </summary>
		public static bool NameAlreadyExists(AccountExtensionAllVersions allVersions)
		{
			var sqlCommand = $@"SELECT COALESCE(COUNT(*), 0) FROM {allVersions.TableName}
WHERE SCOAVersion = @SCOAVersion
AND Name = @Name
AND ID <> @ID";

			var count = ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<int>(sqlCommand,
				new Dictionary<string, object> {
					{ "SCOAVersion", allVersions.SCOAVersion },
					{ "Name", allVersions.Name },
					{ "ID", allVersions.ID }
				});

			return count > 0;
		}

		public static bool SegmentCodeCombinationExists(AccountExtensionAllVersions allVersions)
		{
			// COALESCE on both the column and the parameter makes null and empty codes equal, so a
			// stored null SegmentModel3Code matches a record whose code is "". A row counts only
			// when all ten codes match.
			var sqlCommand = $@"SELECT COALESCE(COUNT(*), 0) FROM {allVersions.TableName}
WHERE SCOAVersion = @SCOAVersion
AND COALESCE(SegmentModel0Code, '') = COALESCE(@SegmentModel0Code, '')
AND COALESCE(SegmentModel1Code, '') = COALESCE(@SegmentModel1Code, '')
AND COALESCE(SegmentModel2Code, '') = COALESCE(@SegmentModel2Code, '')
AND COALESCE(SegmentModel3Code, '') = COALESCE(@SegmentModel3Code, '')
AND COALESCE(SegmentModel4Code, '') = COALESCE(@SegmentModel4Code, '')
AND COALESCE(SegmentModel5Code, '') = COALESCE(@SegmentModel5Code, '')
AND COALESCE(SegmentModel6Code, '') = COALESCE(@SegmentModel6Code, '')
AND COALESCE(SegmentModel7Code, '') = COALESCE(@SegmentModel7Code, '')
AND COALESCE(SegmentModel8Code, '') = COALESCE(@SegmentModel8Code, '')
AND COALESCE(SegmentModel9Code, '') = COALESCE(@SegmentModel9Code, '')
AND ID <> @ID";

			var count = ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<int>(sqlCommand,
				new Dictionary<string, object>
				{
					{ "SCOAVersion", allVersions.SCOAVersion },
					{ "@SegmentModel0Code", allVersions.SegmentModel0Code ?? "" },
					{ "@SegmentModel1Code", allVersions.SegmentModel1Code ?? "" },
					{ "@SegmentModel2Code", allVersions.SegmentModel2Code ?? "" },
					{ "@SegmentModel3Code", allVersions.SegmentModel3Code ?? "" },
					{ "@SegmentModel4Code", allVersions.SegmentModel4Code ?? "" },
					{ "@SegmentModel5Code", allVersions.SegmentModel5Code ?? "" },
					{ "@SegmentModel6Code", allVersions.SegmentModel6Code ?? "" },
					{ "@SegmentModel7Code", allVersions.SegmentModel7Code ?? "" },
					{ "@SegmentModel8Code", allVersions.SegmentModel8Code ?? "" },
					{ "@SegmentModel9Code", allVersions.SegmentModel9Code ?? "" },
					{ "ID", allVersions.ID }
				});

			return count > 0;
		}

		public static bool SegmentGuidCombinationExists(AccountExtensionAllVersions allVersions)
		{
			// Only the column side needs COALESCE here, because the ?? "" mapping below means no
			// parameter is ever null.
			var sqlCommand = $@"SELECT COALESCE(COUNT(*), 0) FROM {allVersions.TableName}
WHERE SCOAVersion = @SCOAVersion
AND COALESCE(SegmentModel0Guid, '') = @SegmentModel0Guid
AND COALESCE(SegmentModel1Guid, '') = @SegmentModel1Guid
AND COALESCE(SegmentModel2Guid, '') = @SegmentModel2Guid
AND COALESCE(SegmentModel3Guid, '') = @SegmentModel3Guid
AND COALESCE(SegmentModel4Guid, '') = @SegmentModel4Guid
AND COALESCE(SegmentModel5Guid, '') = @SegmentModel5Guid
AND COALESCE(SegmentModel6Code, '') = @SegmentModel6Code
AND ID <> @ID";

			var count = ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<int>(sqlCommand,
				new Dictionary<string, object>
				{
					{ "SCOAVersion", allVersions.SCOAVersion },
					{ "@SegmentModel0Guid", allVersions.SegmentModel0Guid ?? "" },
					{ "@SegmentModel1Guid", allVersions.SegmentModel1Guid ?? "" },
					{ "@SegmentModel2Guid", allVersions.SegmentModel2Guid ?? "" },
					{ "@SegmentModel3Guid", allVersions.SegmentModel3Guid ?? "" },
					{ "@SegmentModel4Guid", allVersions.SegmentModel4Guid ?? "" },
					{ "@SegmentModel5Guid", allVersions.SegmentModel5Guid ?? "" },
					{ "@SegmentModel6Code", allVersions.SegmentModel6Code ?? "" },
					{ "ID", allVersions.ID }
				});

			return count > 0;
		}

		/// <summary>
		/// Labels a segment by its deepest filled short description, followed by the path in
		/// brackets. With ShortDesc0 "A", ShortDesc1 "B", ShortDesc2 "C" and ShortDesc3 blank, the
		/// result is "C [A:B:C]".
		/// </summary>
		public static string GetucBCACOSEItemCombi(SegmentModelAllVersions segmentModelAllVersions)
		{
			if (!string.IsNullOrWhiteSpace(segmentModelAllVersions.ShortDesc3))
				return $"{segmentModelAllVersions.ShortDesc3} [{segmentModelAllVersions.ShortDesc0}:{segmentModelAllVersions.ShortDesc1}:{segmentModelAllVersions.ShortDesc2}:{segmentModelAllVersions.ShortDesc3}]";
			if (!string.IsNullOrWhiteSpace(segmentModelAllVersions.ShortDesc2))
				return $"{segmentModelAllVersions.ShortDesc2} [{segmentModelAllVersions.ShortDesc0}:{segmentModelAllVersions.ShortDesc1}:{segmentModelAllVersions.ShortDesc2}]";

			// When ShortDesc2 and ShortDesc3 are both blank or whitespace, the values above give
			// "B [A]".
			return $"{segmentModelAllVersions.ShortDesc1} [{segmentModelAllVersions.ShortDesc0}]";
		}

		/// <summary>
		/// Joins levels 1 to 3 with colons and leaves out ShortDesc0, so "B", "C" and a blank third
		/// level give "B:C".
		/// </summary>
		public static string GetucOSAFunctionCombi(SegmentModelAllVersions segmentModelAllVersions)
		{
			if (!string.IsNullOrWhiteSpace(segmentModelAllVersions.ShortDesc3))
				return $"{segmentModelAllVersions.ShortDesc1}:{segmentModelAllVersions.ShortDesc2}:{segmentModelAllVersions.ShortDesc3}";

			// ShortDesc2 is not checked, so a blank second level still ends in a colon, as in
			// "B:".
			return $"{segmentModelAllVersions.ShortDesc1}:{segmentModelAllVersions.ShortDesc2}";
		}

		/// <summary>
		/// Returns false at the first in-use segment that has bForceValue set and a null code on
		/// the account. With no setup rows it returns true.
		/// </summary>
		public static bool AreAllMandatorySegmentsFilledIn(AccountExtensionAllVersions account, LordenixCore core)
		{
			foreach (DataRow row in new Models.Budgeting.SegmentSetupExtension(core).GetTable().Rows)
			{
				int segmentNumber = System.Convert.ToInt32(row["idSegmentNo"]);
				bool bForceValue = System.Convert.ToBoolean(row["bForceValue"]);
				if (bForceValue && !CheckWhetherMandatorySegmentsAreFilledIn(account, segmentNumber))
				{
					return false;
				}
			}

			return true;
		}

		private static bool CheckWhetherMandatorySegmentsAreFilledIn(AccountExtensionAllVersions account, int segmentNumber)
		{
			// Only null counts as missing, so an empty string code counts as filled in.
			return GetSegmentModelId(account, segmentNumber) != null;
		}

		private static string GetSegmentModelId(AccountExtensionAllVersions account, int segmentNumber)
		{
			switch (segmentNumber)
			{
				case 0: return account.SegmentModel0Code;
				case 1: return account.SegmentModel1Code;
				case 2: return account.SegmentModel2Code;
				case 3: return account.SegmentModel3Code;
				case 4: return account.SegmentModel4Code;
				case 5: return account.SegmentModel5Code;
				case 6: return account.SegmentModel6Code;
				case 7: return account.SegmentModel7Code;
				case 8: return account.SegmentModel8Code;
				case 9: return account.SegmentModel9Code;
				// A setup row numbered outside 0 to 9, such as 10, stops the whole check with this
				// exception.
				default: throw new BudgetModuleException($"Segment no {segmentNumber} out of bounds");
			}
		}
	}
}
