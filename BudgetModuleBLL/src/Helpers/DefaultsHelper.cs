/*
 * Reads, exports and imports category defaults, and resolves an account number into a chain of
 * SCOA segment ids. The key lookup builds a parameterised query that splits each row's stored key
 * lists into XML nodes and matches them against the given keys. Export swaps account type and
 * report category ids for their description and code and serialises to JSON. Import reverses that
 * mapping by text, validates each default and saves those that pass, collecting messages instead
 * of stopping.
 */
namespace BudgetModule.BLL.Helpers
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.DataAnnotations;
	using System.Linq;

	using Lordenix;
	using ElriDex.Enums;
	using Severity = ElriDex.Enums.Severity;
	using ElriDex.Models;
	using Lordenix.Helpers;
	using Lordenix.Helpers.Extentions;

	using BudgetModule.BLL.Models.Budgeting;
	using BudgetModule.BLL.Structs;

	using Newtonsoft.Json;

	public class DefaultsHelper
	{
		private readonly LordenixCore Core;

		public DefaultsHelper(LordenixCore core)
		{
			Core = core;
		}

		public IEnumerable<CategoryDefault> GetCategoryDefaultsForKeys(int scoaVersion, string[] segmentKeys = null,
			long[] evolutionKeys = null)
		{
			// Both guards throw ArgumentNullException, even for a zero version. At least one key
			// array must be non-empty.
			if (scoaVersion == 0)
			{
				throw new ArgumentNullException("scoaVersion");
			}
			if ((segmentKeys == null || segmentKeys.Length == 0) && (evolutionKeys == null || evolutionKeys.Length == 0))
			{
				throw new ArgumentNullException("segmentKeys");
			}
			// Each CTE strips brackets and double quotes from a stored list and turns commas into
			// element breaks, so a Keys value ["a","b"] becomes
			// <Guids><guid>a</guid><guid>b</guid></Guids>. The inner join pairs every segment key
			// of a row with every evolution key of that row, so only rows with entries in both
			// lists can match.
			var query =
				@";WITH Split_Guids (ID, xmlguid) AS
				(
					SELECT ID,
					CONVERT(XML,'<Guids><guid>'  
					+ REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(Keys,'""', ''),']', ''), '[', ''), '""', ''),',', '</guid><guid>') + '</guid></Guids>') AS xmlguid
						FROM " + new CategoryDefault(Core).TableName + @"
				),
				Split_Evo_Keys (ID, keys) AS
				(
					SELECT ID,
					CONVERT(XML,'<keys><key>'  
					+ REPLACE(REPLACE(REPLACE(REPLACE(EvolutionKeys,'""', ''),']', ''), '[', ''),',', '</key><key>') + '</key></keys>') AS keys
						FROM " + new CategoryDefault(Core).TableName + @"
				)
				SELECT catDefault.* FROM " + new CategoryDefault(Core).TableName + @" catDefault WHERE SCOAVersion = @SCOAVersion AND ID in (
				SELECT DISTINCT a.ID FROM (
					SELECT 
						ID, pref.value('(text())[1]', 'varchar(100)') AS Guid
						FROM Split_Guids CROSS APPLY xmlguid.nodes('Guids[1]/guid') as Guids(pref)
				) a INNER JOIN (SELECT 
						ID, pref.value('(text())[1]', 'varchar(100)') AS keyVal
						FROM  Split_Evo_Keys CROSS APPLY keys.nodes('keys[1]/key') as Keys(pref)) b
				ON a.ID = b.ID";

			var queryDictionary = new Dictionary<string, object>
									   {
										   { "@SCOAVersion", scoaVersion}
									   };
			// Each key becomes its own parameter, @Guid0, @Guid1 and so on, so only parameter
			// names enter the SQL text.
			if ((segmentKeys != null ? segmentKeys.Length : 0) > 0)
			{
				var parametersDictionary = new Dictionary<string, object>();
				for (var index = 0; index < (segmentKeys != null ? segmentKeys.Length : 0); index++)
				{
					var name = string.Format("@Guid{0}", index);
					parametersDictionary.Add(name, segmentKeys[index]);
				}
				query += " WHERE a.Guid IN (" + string.Join(",", parametersDictionary.Keys) + ")";
				queryDictionary.AddRange(parametersDictionary);
			}

			if (evolutionKeys != null && evolutionKeys.Length > 0)
			{
				var parametersDictionary = new Dictionary<string, object>();
				for (var index = 0; index < (evolutionKeys != null ? evolutionKeys.Length : 0); index++)
				{
					var name = string.Format("@EvoKey{0}", index);
					parametersDictionary.Add(name, evolutionKeys[index]);
				}
				// With a segment filter present, the evolution filter is joined by OR, so a row
				// matches on either list. Two segment keys and one evolution key give WHERE a.Guid
				// IN (@Guid0,@Guid1) OR b.keyVal IN (@EvoKey0).
				query += " " + ((segmentKeys != null ? segmentKeys.Length : 0) > 0 ? "OR" : "WHERE") +
						 " b.keyVal IN (" + string.Join(",", parametersDictionary.Keys) + ")";
				queryDictionary.AddRange(parametersDictionary);
			}
			// Closes the ID in ( subquery left open by the base query.
			query += ")";

			var table = Core.Database.FillTable(query, queryDictionary);
			return DataAwareObjectHelper.DataTableToList<CategoryDefault>(table);
		}

		public string GetExportableCategoryDefaults()
		{
			// Lookup tables are loaded once and searched in memory. A default whose account type
			// or reporting category finds no row, or has blank text, is silently left out.
			var defaultsCollection = new CategoryDefault(Core).GetList<CategoryDefault>();
			var accountTypes = Core.Database.FillTable("select idGLAccountType, cAccountTypeDescription from _etblGLAccountTypes").Select();
			var reportingCategories = Core.Database.FillTable("select idReportCategory, cCode from _etblGLReportCategory").Select();
			var exportableList = new List<ExportableCategoryDefault>();
			foreach (var catDefault in defaultsCollection)
			{
				var exportableCatDefault = new ExportableCategoryDefault
				{
					EvolutionKeys = catDefault.EvolutionSegmentKeys,
					SCOAVersion = catDefault.SCOAVersion,
					SegmentKeys = catDefault.SegmentKeys
				};
				var accTypeRow = accountTypes.FirstOrDefault(row => row.FieldOrDefault<int>("idGLAccountType") == catDefault.AccountTypeId);
				var accountTypeDescription = (accTypeRow != null) ? accTypeRow.FieldOrDefault<string>("cAccountTypeDescription") : null;
				var reportCategoryRow = reportingCategories.FirstOrDefault(row => row.FieldOrDefault<int>("idReportCategory") == catDefault.ReportingCategoryId);
				var reportingCategoryCode = (reportCategoryRow != null) ? reportCategoryRow.FieldOrDefault<string>("cCode") : null;
				if (string.IsNullOrWhiteSpace(accountTypeDescription) || string.IsNullOrWhiteSpace(reportingCategoryCode))
				{
					continue;
				}
				exportableCatDefault.AccountType = accountTypeDescription;
				exportableCatDefault.ReportCategory = reportingCategoryCode;

				exportableList.Add(exportableCatDefault);
			}
			return JsonConvert.SerializeObject(exportableList);
		}

		public ErrorCollection ImportCategoryDefaults(string defaultsString)
		{
			var errorCollection = new ErrorCollection();
			// Blank input throws. Text that JSON.NET cannot parse yields a single Error entry and
			// imports nothing.
			if (string.IsNullOrWhiteSpace(defaultsString))
			{
				throw new ArgumentNullException("defaultsString");
			}

			List<ExportableCategoryDefault> exportedCatDefaults;
			try
			{
				exportedCatDefaults = JsonConvert.DeserializeObject<List<ExportableCategoryDefault>>(defaultsString);
			}
			catch (Exception)
			{
				errorCollection.Add(Severity.Error, "Supplied data was invalid!");
				return errorCollection;
			}
			var accountTypes = Core.Database.FillTable("select idGLAccountType, cAccountTypeDescription from _etblGLAccountTypes").Select();
			var reportingCategories = Core.Database.FillTable("select idReportCategory, cCode from _etblGLReportCategory").Select();
			foreach (var exportedCatDefault in exportedCatDefaults)
			{
				// Matching takes the first row whose text equals the exported value exactly, case
				// included. The variables named for description and code actually hold the ids
				// found.
				var accTypeRow = accountTypes.FirstOrDefault(row => row.FieldOrDefault<string>("cAccountTypeDescription") == exportedCatDefault.AccountType);
				var accountTypeDescription = (accTypeRow != null) ? accTypeRow.FieldOrDefault<int>("idGLAccountType") : 0;
				var reportCategoryRow = reportingCategories.FirstOrDefault(row => row.FieldOrDefault<string>("cCode") == exportedCatDefault.ReportCategory);
				var reportingCategoryCode = (reportCategoryRow!=null) ? reportCategoryRow.FieldOrDefault<int>("idReportCategory") : 0;

				// An unresolved name leaves its id at 0, so that default is skipped with a Warning
				// while the rest continue.
				if (accountTypeDescription <= 0 || reportingCategoryCode <= 0)
				{
					errorCollection.Add(
						Severity.Warning,
						string.Format(
							"Unable to import default. SCOAVersion: \"{0}\", accountType: \"{1}\" and reportCategory: \"{2}\".",
							exportedCatDefault.SCOAVersion,
							exportedCatDefault.AccountType,
							exportedCatDefault.ReportCategory));
					continue;
				}
				var catDefault = new CategoryDefault(Core)
				{
					SCOAVersion = exportedCatDefault.SCOAVersion,
					SegmentKeys = exportedCatDefault.SegmentKeys,
					EvolutionSegmentKeys = exportedCatDefault.EvolutionKeys,
					AccountTypeId = accountTypeDescription,
					ReportingCategoryId = reportingCategoryCode,
				};
				// Any validation result blocks the save and adds an Exception entry worded as a
				// duplicate. Passing defaults are saved immediately, so earlier saves stand even
				// if later entries fail.
				var validationResults = catDefault.Validate(new ValidationContext(catDefault));
				if (validationResults.Any())
				{
					errorCollection.Add(
						Severity.Exception,
						"An CategoryDefault with Account Type: \"" + exportedCatDefault.AccountType
						+ "\" and Report Category: \"" + exportedCatDefault.ReportCategory + "\" already exists.");
				}
				else
				{
					catDefault.Save(false);
				}

			}
			return errorCollection;
		}

		public string[] GetSegmentTreeForAccountNumber(int scoaVersion,string accountNumber)
		{
			if (string.IsNullOrWhiteSpace(accountNumber))
			{
				throw new ArgumentNullException("accountNumber");
			}
			if (scoaVersion <=0)
			{
				throw new ArgumentNullException("scoaVersion");
			}
			// The number needs at least two characters, or Substring throws. The first two form a
			// prefix and the rest is cut into three-character groups, the last possibly shorter.
			// For AB123456000 the prefix is AB and the groups are 123, 456 and 000.
			var overview = accountNumber.Substring(0, 2);
			var accountNr = accountNumber.Substring(2);
			var accountTypes = new List<string>();
			for (var index = 0; index < accountNr.Length; index += 3)
			{
				accountTypes.Add(accountNr.Substring(index, Math.Min(3, accountNr.Length - index)));
			}
			var segmentTree = new List<string>();
			// The query runs through the SCOA core's database against the table of the version
			// found for the internal scoaVersion.
			var scoaCore = new ScoaDatabaseHelper(Core).GetScoaCore();
			var version = new ScoaDatabaseHelper(Core).GetScoaVersionByInternalVersion(scoaVersion);
			var queryStringBuilder = new System.Text.StringBuilder();
			queryStringBuilder.AppendLine("SELECT * FROM (");
			queryStringBuilder.AppendLine("SELECT SCOAId, ParentSCOAId, -1 as N FROM " + version.ScoaTableName + " WHERE AccountNumber = @AccNr");
			var queryCollection = new Dictionary<string, object>();
			// The first branch, N = -1, looks up the prefix followed by zeros in every group,
			// AB000000000 in the example.
			var accNrQuery = overview + string.Join("", Enumerable.Repeat("000", accountTypes.Count));
			queryCollection.Add("AccNr", accNrQuery);
			// Each later branch keeps groups up to index and zeros the rest, stopping at the first
			// 000 group; the last group is never kept. For AB123456000 this gives AB123000000 (N =
			// 0) and AB123456000 (N = 1); AB123456789 gives the same two.
			for (var index = 0; index < accountTypes.Count - 1; index++)
			{
				if (accountTypes[index] == "000")
				{
					break;
				}
				var fallbackAccNumber = overview + String.Join("", accountTypes.ToArray(), 0, index + 1) + string.Join("", Enumerable.Repeat("000", accountTypes.Count - index - 1));
				queryStringBuilder.AppendLine("UNION");
				queryStringBuilder.AppendLine(string.Format("SELECT SCOAId, ParentSCOAId, {0} as N FROM {1} WHERE AccountNumber = @AccNr{2}", index, version.ScoaTableName, index));
				queryCollection.Add(string.Format("AccNr{0}", index), fallbackAccNumber);

			}
			// UNION drops identical rows, and ORDER BY N lists levels from shortest kept prefix to
			// longest.
			queryStringBuilder.AppendLine(") AS InnerTable ORDER BY N");
			var fillTable = scoaCore.Database.FillTable(queryStringBuilder.ToString(), queryCollection);
			if (fillTable.Rows.Count == 0)
				return new string[] { accountNumber };
			// The result starts with the parent id of the first row in N order, followed by every
			// row's SCOAId. A level whose number finds no row contributes nothing.
			for (var index = 0; index < fillTable.Rows.Count; index++)
			{
				if (index == 0)
				{
					var parent = fillTable.Rows[index].FieldOrDefault<Guid>("ParentSCOAId");
					segmentTree.Add(parent.ToString());
				}
				var id = fillTable.Rows[index].FieldOrDefault<Guid>("SCOAId");
				segmentTree.Add(id.ToString());
			}
			return segmentTree.Any() ? segmentTree.ToArray() : new string[]{accountNumber};
		}
	}
}
