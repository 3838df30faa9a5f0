/*
 * Reads chart-of-accounts data from a separate SCOA database reached through the "ScoaConnection"
 * connection string, and looks up settings, breakdown values and account types through the core
 * given to the constructor. The parameterless constructor leaves that core null, so only the
 * methods that build their own SCOA core work after it. The current SCOA version is found by
 * loading municipal settings through the main core and then reading the matching version row from
 * the SCOA database. That version's table name feeds the account-type mapping query. The mapping
 * query is rebuilt on every use, so every lookup reloads settings.
 */
using Lordenix.AData.Services;
using ElriDex.Models.Exceptions;
using Lordenix.Data.Databases;
using Lordenix.Data.Databases.MSSQL;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Models.Budgeting;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;

namespace BudgetModule.BLL.Helpers
{
	public class ScoaDatabaseHelper
	{
		/// <summary>
		/// Main application core: its settings and database serve every method except the ones that
		/// open a SCOA core.
		/// </summary>
		private readonly Lordenix.LordenixCore DorderaCore;

		public ScoaDatabaseHelper()
		{ }
		public ScoaDatabaseHelper(Lordenix.LordenixCore core)
		{
			DorderaCore = core;
		}
		#region Metods

		public SQLDatabaseObjectParallel GetScoaDb(Lordenix.LordenixCore core)
		{

			var connectionStringBuilder = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["ScoaConnection"].ConnectionString);
			return new SQLDatabaseObjectParallel(core, connectionStringBuilder.DataSource, connectionStringBuilder.ConnectionString);
		}

		public Lordenix.LordenixCore GetScoaCore()
		{
			// The core is created first and its Database is set afterwards, because GetScoaDb
			// needs the core to build the database object.
			var scoaCore = new Lordenix.LordenixCore("SCOA");
			var scoaDataBase = GetScoaDb(scoaCore);
			scoaCore.Database = scoaDataBase;
			return scoaCore;
		}

		public void InitScoaDb()
		{
			var scoaCore = GetScoaCore();
			var scoaVersions = new ScoaVersions(scoaCore);
			// Each version row is registered under its Name as a data store that selects
			// everything from that version's own table.
			foreach(var version in scoaVersions.GetList<ScoaVersions>())
			{
				var query = new SQLQueryOptions(scoaCore.Database);
				query.Select = new Lordenix.Data.Databases.LordenixDataProtocol.SelectQueryOption()
				{
					From = version.ScoaTableName
				};
				var aDataManager = ADataManager.GetInstance();
				aDataManager.AddDataStore(version.Name, query);
			}
		}
		public string GetCurrentScoaTableName()
		{
			return GetCurrentScoaVersion().ScoaTableName;
		}

		/// <summary>
		/// Returns null when no version row has the stored id. GetCurrentScoaTableName reads a
		/// property of the result directly, so in that case it ends in a NullReferenceException.
		/// </summary>
		public  ScoaVersions GetCurrentScoaVersion()
		{
			var mSettings = new MunicipalSettings(DorderaCore);
			mSettings.Load();
			return GetScoaVersionByInternalVersion(mSettings.CurrentDorderaSCOAVersionId);
		}

		public List<ScoaVersions> GetAllScoaVersions()
		{
			var scoaCore = GetScoaCore();
			var scoaVersions = new ScoaVersions(scoaCore);

			// Newest first: the highest InternalVersion comes first.
			return scoaVersions.GetList<ScoaVersions>().OrderByDescending(s => s.InternalVersion).ToList();
		}

		public ScoaVersions GetScoaVersionByInternalVersion(int id)
		{
			var scoaCore = GetScoaCore();
			var scoaVersion = new ScoaVersions(scoaCore);

			// The filter is keyed by property name, and FirstOrDefault gives null when no row
			// matches.
			return scoaVersion.GetList<ScoaVersions>(new Dictionary<string, object>(){
				{"InternalVersion", id}
			}).FirstOrDefault();
		}

		/// <summary>
		/// Fills the placeholders in the settings' BreakdownPrefix from the given Sdbip or the
		/// database. For example, "SD-{Number}" with a Number property of 7 gives "SD-7". A blank
		/// prefix gives an empty string.
		/// </summary>
		public string GetBreakdownPrefix(Sdbip sdbip)
		{
			var mSettings = new Settings(DorderaCore);
			mSettings.Load();
			string breakdownPrefix = mSettings.BreakdownPrefix;

			if (string.IsNullOrWhiteSpace(breakdownPrefix))
			{
				return string.Empty;
			}

			try
			{
				// The lazy match keeps "{A}{B}" as two placeholders rather than one span from the
				// first brace to the last.
				Regex pattern = new Regex(@"{(.*?)}");

				string result = breakdownPrefix;

				foreach (Match match in pattern.Matches(breakdownPrefix))
				{
					string value = FetchValueForMatch(match, sdbip);
					// Replace swaps every copy of the placeholder at once, so a repeated
					// placeholder is resolved on its first match. A null value removes the
					// placeholder text.
					result = result.Replace(match.Value, value);
				}

				return result;
			}
			catch (Exception ex)
			{
				// Any failure, including the BudgetModuleException for unresolvable placeholders,
				// reaches the caller as a ValidationException that carries only the message.
				throw new ValidationException(ex.Message);
			}
		}

		/// <summary>
		/// The braces are stripped and the text is split on dots. One part names an Sdbip property.
		/// Two parts name a Table.Name row. Three parts name Property.Table.Column, where the Sdbip
		/// property supplies the row ID. An unknown property name makes GetProperty return null and
		/// the call throw.
		/// </summary>
		private string FetchValueForMatch(Match match, Sdbip sdbip)
		{
			string[] splitstText = match.Value.Replace("{", "").Replace("}", "").Split('.');

			switch (splitstText.Length)
			{
				case 1:
					return sdbip.GetType().GetProperty(splitstText[0]).GetValue(sdbip, null)?.ToString();

				case 2:
					return FetchValueForDoubleMatch(splitstText);

				case 3:
					return FetchValueForTripleMatch(splitstText, sdbip);
				default:
					throw new BudgetModuleException("Unable to resolve " + match.Value + ".");
			}
		}

		private string FetchValueForDoubleMatch(string[] splitstText)
		{
			try
			{
				// The table name is checked against INFORMATION_SCHEMA before it is put into the
				// SQL text. The check matches on name only, in any schema.
				int sqlResult = DorderaCore.Database.RunScalar<int>(@"IF EXISTS ( SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @Table )
																		SELECT 1
																	ELSE
																		SELECT 0", new Dictionary<string, object>()
				{
					{"@Table", splitstText[0]}
				});

				if (sqlResult == 1)
				{
					// Treats the table as name/value pairs: the second part is matched against
					// [Name], and [Value] is returned.
					return DorderaCore.Database.RunScalar<string>("SELECT [Value] FROM " + QuoteIdentifier(splitstText[0]) + " WHERE [Name] = @Name", new Dictionary<string, object>()
					{
						{"@Name", splitstText[1]}
					});
				}
				else
				{
					throw new BudgetModuleException("Unable to find table with name " + splitstText[0]);
				}
			}
			catch (Exception ex)
			{
				// This also catches the "table not found" exception above, so the caller gets this
				// wrapper with that exception as the inner one.
				throw new BudgetModuleException("Unable to find " + splitstText[1] + " in " + splitstText[0] + ".", ex);
			}
		}

		private string FetchValueForTripleMatch(string[] splitstText, Sdbip sdbip)
		{
			try
			{
				// The query returns 1 when both the table and the column exist, -1 when only the
				// table exists, and 0 when the table is missing.
				int sqlResult = DorderaCore.Database.RunScalar<int>(@"IF EXISTS ( SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @Table )
						BEGIN
							IF EXISTS ( SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @Table AND COLUMN_NAME = @Column )
								SELECT 1
							ELSE
								SELECT -1
						END
						ELSE
							SELECT 0", new Dictionary<string, object>()
				{
					{"Table", splitstText[1]},
					{"Column", splitstText[2]}
				});

				if (sqlResult == 1)
				{
					// Reads the column from the first row whose ID equals the value of the Sdbip
					// property named by the first part.
					return DorderaCore.Database.RunScalar<string>("SELECT TOP 1 " + QuoteIdentifier(splitstText[2]) + " FROM " + QuoteIdentifier(splitstText[1]) + " WHERE ID = @ID", new Dictionary<string, object>()
					{
						{"@ID", sdbip.GetType().GetProperty(splitstText[0]).GetValue(sdbip, null)}
					});
				}
				else
				{
					throw new BudgetModuleException(sqlResult == 0 ? "Unable to find table with name " + splitstText[1] : "Unable to find column " + splitstText[2]);
				}
			}
			catch (Exception ex)
			{
				throw new BudgetModuleException("Unable to find " + splitstText[2] + " in " + splitstText[1] + ".", ex);
			}
		}

		/// <summary>
		/// Wraps the name in square brackets and doubles any closing bracket, so "a]b" becomes
		/// "[a]]b]" and cannot end the identifier early.
		/// </summary>
		private static string QuoteIdentifier(string name)
		{
			return "[" + name.Replace("]", "]]") + "]";
		}

		public DataTable GetScoaAccountTypeMapping()
		{
			return DorderaCore.Database.FillTable(SqlScoaAccountTypeMapping);
		}
		/// <summary>
		/// The account's Item segment NodeGuid serves as the SCOAId. The result is 0 when no SCOA
		/// row matches, and a ValidationException is thrown when the account has no Item segment.
		/// </summary>
		public long GetAccountTypeOfAccountExtension(AccountExtension accountExtension)
		{
			var segmentHelper = new SegmentHelper(DorderaCore);
			var itemSegmentNumber = segmentHelper.FindSegmentNumber("Item");
			var segment = segmentHelper.GetSegmentFromAccount(itemSegmentNumber, accountExtension);
			if (segment == null)
				throw new ValidationException($"No Item segment was found on account with ID {accountExtension.ID}!");

			// The WHERE clause follows the derived table, so it filters the outer joined result.
			string query = $@"{SqlScoaAccountTypeMapping}
WHERE SCOAId = @ScoaId";
			var scoaAccountDetails = DorderaCore.Database.FillTable(query, new Dictionary<string, object>()
			{
				{"@ScoaId", segment.NodeGuid}
			});
			return scoaAccountDetails.Rows.Count == 0 ? 0 : scoaAccountDetails.Rows[0].FieldOrDefault<long>("ID");

		}
		public long GetAccountTypeOfSageAccount(int accountId)
		{
			// COALESCE turns a null GUID column into '', so null and empty values both fail the
			// check below.
			string scoaIdText = DorderaCore.Database.RunScalar<string>("SELECT COALESCE(ucGLItemGuidCode, '') FROM Accounts WHERE AccountLink = @AccountLink", new Dictionary<string, object>()
			{
				{"@AccountLink", accountId}
			});

			if (string.IsNullOrWhiteSpace(scoaIdText))
				throw new ValidationException($"No ucGLItemGuidCode was found for account with AccountLink: " + accountId);

			// Text that is not a valid GUID makes the Guid constructor throw a FormatException.
			return GetAccountTypeOfScoaId(new Guid(scoaIdText));
		}
		public long GetAccountTypeOfScoaId(Guid scoaId)
		{
			string query = $@"{SqlScoaAccountTypeMapping}
WHERE SCOAId = @ScoaId";
			var scoaAccountDetails = DorderaCore.Database.FillTable(query, new Dictionary<string, object>()
			{
				{"@ScoaId", scoaId}
			});
			return scoaAccountDetails.Rows.Count == 0 ? 0 : scoaAccountDetails.Rows[0].FieldOrDefault<long>("ID");

		}
		/// <summary>
		/// Reads from the table of the requested version rather than the current one, and returns
		/// null when no row has the SCOAId.
		/// </summary>
		public DataRow GetScoaAccountDetails(Guid scoaId, int version)
		{
			var scoaVersion = this.GetScoaVersionByInternalVersion(version);
			if (scoaVersion == null)
				throw new ValidationException($"No scoa version was found corresponding to the internal version {version}");

			string query = $"select * from {scoaVersion.ScoaTableName} WHERE SCOAId = @ScoaId";

			// Uses the SCOA connection, not DorderaCore.Database, because the versioned tables are in
			// that database.
			var scoaDb = GetScoaDb(this.DorderaCore);
			var dataTable = scoaDb.FillTable(query, new Dictionary<string, object>() { { "ScoaId", scoaId } });
			if (dataTable.Rows.Count > 0)
			{
				return dataTable.Rows[0];
			}
			else
				return null;
		}
		#endregion

		#region Properties

		private string SqlScoaAccountTypeMapping
		{
			get
			{
				// Builds the AFS category text used to match _as_DORDERA_FullAccountType.FullATName.
				// Asset/liability and revenue items use the third-level description with the
				// higher levels in brackets. An empty ShortDesc2 gives '' and so finds no match.
				// This query reads the settings each time it is used, to get the current table.
				return $@"SELECT * FROM (
	SELECT
		SCOA.SCOAId,
		CASE
			WHEN SCOA.AccountNumberPrefix in ('IA','IL') THEN
				CASE
					WHEN SCOA.ShortDesc2 <> ''
					THEN SCOA.ShortDesc2 + ' [' + SCOA.ShortDesc0 + ' - ' + SCOA.ShortDesc1 + ']'
					ELSE ''
				END
			WHEN(SCOA.ShortDesc1 = 'Non-exchange Revenue' or SCOA.ShortDesc1 = 'Exchange Revenue') THEN
				CASE
					WHEN SCOA.ShortDesc2 <> ''
					THEN SCOA.ShortDesc2 + ' [' + SCOA.ShortDesc0 + ' - ' + SCOA.ShortDesc1 + ']'
					ELSE ''
				END
			ELSE SCOA.ShortDesc1 + ' [' + SCOA.ShortDesc0 + ']'
		END AS AFSCat
	FROM [SCOA].[dbo].{GetCurrentScoaTableName()} SCOA
	WHERE SCOA.SCOAType = 'Item'
) ScoaAFSCat
LEFT JOIN _as_DORDERA_FullAccountType AT on AT.FullATName = ScoaAFSCat.AFSCat";
			}
		}
		#endregion
	}
}
