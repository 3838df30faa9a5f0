/*
 * Builds and looks up SegmentModel objects for account segments by reading rows from the
 * per-version SCOA table that ScoaDatabaseHelper names for an internal version. All
 * GetSegmentModelDetails overloads end in the DataTable overload, which copies the first row onto
 * a new model and then loads its segment keys. Segment names become numbers through the cached
 * setup table in SegmentSetupTableHelper, and numbers pick one of an AccountExtension's Segment0
 * to Segment9 properties. Other methods set visibility and selection flags across a SCOA subtree,
 * build SQL parameters from an account's segments, and rebuild models from flattened rows whose
 * column names carry a segment index.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lordenix;
using Lordenix.Helpers.Extentions;
using ElriDex.Models.Exceptions;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Structs;
using BudgetModule.BLL.Constants;
using static BudgetModule.BLL.Enums.Enums;

namespace BudgetModule.BLL.Helpers
{
	public class SegmentHelper
	{
		/// <summary>
		/// Stays null when the parameterless constructor is used; most methods pass it on to models
		/// and database helpers, so they need the core-taking constructor.
		/// </summary>
		private readonly LordenixCore Core;

		/// <summary>
		/// Leaves Core null, so such an instance suits only methods that never read Core, such as
		/// GetMappingType.
		/// </summary>
		public SegmentHelper()
		{
		}

		public SegmentHelper(LordenixCore core)
		{
			Core = core;
		}


		/// <summary>
		/// Filters on Code alone, with no SCOA version, and returns whichever match GetList yields
		/// first, or null when none matches.
		/// </summary>
		public SegmentModel GetMscSegmentModel(string code)
		{
			return new SegmentModel(Core).GetList<SegmentModel>(new Dictionary<string, object> { { "Code", code } }).FirstOrDefault();
		}

		/// <summary>
		/// Same lookup by description, narrowed to segment number 6; null when nothing matches.
		/// </summary>
		public SegmentModel GetMscSegmentModelByDescription(string description)
		{
			return new SegmentModel(Core).GetList<SegmentModel>(new Dictionary<string, object> { { "Description", description }, { "SegmentNumber", 6 } }).FirstOrDefault();
		}

		public SegmentModel GetSegmentModelDetails(ScoaVersions scoaVersions, string scoaId)
		{
			// The table name is joined into the SQL text because it varies by version and cannot
			// be a parameter, while the id stays a parameter; an unknown id returns an empty
			// table, and the row access in the DataTable overload then throws.
			var scoaInfo = new ScoaDatabaseHelper(Core).GetScoaDb(Core).FillTable("SELECT * FROM " + scoaVersions.ScoaTableName + " WHERE SCOAId = @ScoaId", new Dictionary<string, object> {
				{ "@ScoaId", scoaId }
			});

			return GetSegmentModelDetails(scoaVersions, scoaInfo);
		}

		public SegmentModel GetSegmentModelDetails(AccountExtensionAllVersions accountExtensionAllVersions, int segmentNumber)
		{
			// The SCOA table to query comes from the account's own SCOAVersion, not from a version
			// the caller passes.
			var scoa = new ScoaDatabaseHelper(Core).GetScoaVersionByInternalVersion(accountExtensionAllVersions.SCOAVersion);
			var segmentCode = accountExtensionAllVersions.GetSegmentCodeBySegmentNumber(segmentNumber);

			// A code with a dash is cut at the first dash before the ShortCode lookup, e.g.
			// "ABC-2" queries "ABC", while "ABC" is used as is.
			var scoaInfo = new ScoaDatabaseHelper(Core).GetScoaDb(Core).FillTable("SELECT * FROM " + scoa.ScoaTableName + " WHERE ShortCode = @ShortCode", new Dictionary<string, object> {
				{ "@ShortCode", segmentCode.Contains('-') ? segmentCode.Substring(0, segmentCode.IndexOf('-')) : segmentCode }
			});
			return GetSegmentModelDetails(scoa, scoaInfo);
		}

		/// <summary>
		/// A non-empty code takes priority over scoaId; with neither, the method throws, and an
		/// unknown internal version throws before either is checked.
		/// </summary>
		public SegmentModel GetSegmentModelDetails(string code, int scoaVersion, string scoaId = "")
		{
			var scoaVersionModel = new ScoaDatabaseHelper(Core).GetScoaVersionByInternalVersion(scoaVersion);
			if (scoaVersionModel == null)
			{
				throw new BudgetModuleException("No SCOA version found for that id");
			}

			if (code != "")
			{
				// The versioned segment record must exist for this code and version; a null result
				// becomes a ValidationException.
				var asa = new SegmentModelAllVersions().LoadFromCodeAndScoaVersion(code, scoaVersion);

				if (asa == null)
					throw new ValidationException($"No segment model all versions could be found for code {code} and scoaVersion {scoaVersion}");

				// Records with InternalBreakDownNumber above 0 query the SCOA table with the code
				// up to the first dash, e.g. "X12-3" becomes "X12"; other records use the full
				// code.
				var scoaInfo = new ScoaDatabaseHelper(Core).GetScoaDb(Core).FillTable("SELECT * FROM " + scoaVersionModel.ScoaTableName + " WHERE ShortCode = @Code", new Dictionary<string, object>
				{
					{
						"@Code", asa.InternalBreakDownNumber > 0 ? asa.Code.Substring(0, asa.Code.IndexOf('-')) : asa.Code
					}
				});

				// Passing asa makes the result keep that record's full code, parent link and
				// breakdown number instead of the SCOA row's ShortCode.
				return GetSegmentModelDetails(scoaVersionModel, scoaInfo, asa);
			}

			if (scoaId != "")
			{
				return GetSegmentModelDetails(scoaVersionModel, scoaId);
			}

			throw new BudgetModuleException("Neither a segment code nor a scoaId was specified");
		}

		/// <summary>
		/// Get a SegmentModel from SCOA information stored in a DataTable.
		/// </summary>
		public SegmentModel GetSegmentModelDetails(ScoaVersions scoaVersions, DataTable scoaInfo, SegmentModelAllVersions segmentModelAllVersions = null)
		{
			// Only the first row is read, so the caller's query must return at least one row; an
			// empty table throws at Rows[0].
			var model = new SegmentModel(Core)
			{
				NodeId = Convert.ToInt32(scoaInfo.Rows[0]["ID"])
			};
			model.SCOAFile = scoaInfo.Rows[0]["SCOAFile"]?.ToString();
			// With a versioned record the model keeps that record's full code, such as a code with
			// its dash suffix; without one it takes the SCOA row's ShortCode.
			model.Code = segmentModelAllVersions == null ? scoaInfo.Rows[0]["ShortCode"]?.ToString() : segmentModelAllVersions.Code;
			// Without a versioned record, the breakdown parent guid, parent id and breakdown
			// number fall back to Guid.Empty, 0 and 0.
			model.BreakDownSegmentParentGuid = segmentModelAllVersions?.BreakDownSegmentParentGuid ?? Guid.Empty;
			model.BreakDownSegmentParentId = segmentModelAllVersions?.BreakDownSegmentParentId ?? 0;
			model.InternalBreakDownNumber = segmentModelAllVersions?.InternalBreakDownNumber ?? 0;
			model.Description = scoaInfo.Rows[0]["ShortDescription"]?.ToString();
			model.AccountNumber = scoaInfo.Rows[0]["AccountNumber"]?.ToString();
			// SCOAId and ParentSCOAId are parsed with new Guid, so both columns must hold text
			// that parses as a GUID.
			model.NodeGuid = new Guid(scoaInfo.Rows[0]["SCOAId"].ToString());
			model.BreakDownAllowed = scoaInfo.Rows[0]["BreakDownAllowed"]?.ToString();
			model.ParentSCOAId = new Guid(scoaInfo.Rows[0]["ParentSCOAId"].ToString());
			model.SCOALevel = scoaInfo.Rows[0]["SCOALevel"]?.ToString();
			model.VATStatus = scoaInfo.Rows[0]["VATStatus"]?.ToString();
			model.Principle = scoaInfo.Rows[0]["Principle"]?.ToString();
			model.BPostingLevel = scoaInfo.Rows[0]["bPostingLevel"]?.ToString();
			model.SCOAAccount = scoaInfo.Rows[0]["SCOAAccount"]?.ToString();
			model.SegmentId = 0;
			// The SCOAType text is matched by name against the setup table; a type with no match
			// makes FindSegmentNumber throw.
			model.SegmentNumber = FindSegmentNumber(scoaInfo.Rows[0]["SCOAType"]?.ToString());
			model.SCOAVersion = scoaVersions.InternalVersion;

			// Load segment keys
			model.SegmentKeys = new DefaultsHelper(Core).GetSegmentTreeForAccountNumber(scoaVersions.InternalVersion, scoaInfo.Rows[0]["AccountNumber"]?.ToString());
			model.LoadSegmentKeys();

			return model;
		}

		/// <summary>
		/// Loads the account's segments first, then returns the SegmentN property for number; any
		/// number outside 0 to 9 throws NotImplementedException.
		/// </summary>
		public SegmentModel GetSegmentFromAccount(int number, AccountExtension account)
		{
			account.LoadSegments();
			switch(number)
			{
				case 0:
					return account.Segment0;
				case 1:
					return account.Segment1;
				case 2:
					return account.Segment2;
				case 3:
					return account.Segment3;
				case 4:
					return account.Segment4;
				case 5:
					return account.Segment5;
				case 6:
					return account.Segment6;
				case 7:
					return account.Segment7;
				case 8:
					return account.Segment8;
				case 9:
					return account.Segment9;
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// E.g. "Project" is turned into the setup table's ID for that name, and that ID then
		/// selects the Segment property.
		/// </summary>
		public SegmentModel GetSegmentFromAccount(string segmentName, AccountExtension account)
		{
			var segmentNumber = FindSegmentNumber(segmentName);
			return GetSegmentFromAccount(segmentNumber, account);
		}

		/// <summary>
		/// Scans the cached setup table, comparing names case-insensitively through ToLower, and
		/// returns the ID of the first match; a name with no match throws NotImplementedException,
		/// and a null segment throws at ToLower.
		/// </summary>
		public int FindSegmentNumber(string segment)
		{
			foreach (DataRow row in SegmentSetupTableHelper.GetSegmentSetupTable(Core).Rows)
			{
				if (row.FieldOrDefault<string>("Name").ToLower() == segment.ToLower())
				{
					return row.FieldOrDefault<int>("ID");
				}
			}
			throw new NotImplementedException();
		}

		/// <summary>
		/// Returns true as soon as any account with this SdbipId has a Project segment whose
		/// AccountNumber starts with "PC"; it returns false when no account matches or none
		/// qualifies.
		/// </summary>
		public bool HasCapitalProject(long iD)
		{
			var accountExtension = new AccountExtension(Core);
			var filter = new Dictionary<string, object>();
			filter.Add("SdbipId", iD);
			foreach (var account in accountExtension.GetList<AccountExtension>(filter))
			{
				// FindSegmentNumber runs again for each account, but it reads the cached setup
				// table and does not query the database again.
				if (GetSegmentFromAccount(FindSegmentNumber("Project"), account).AccountNumber.Substring(0, 2) == "PC")
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Set isVisible to all children of scoa by guid. Also sets parents to be visible again.
		/// </summary>
		public void UpdateScoaTreeIsVisible(int scoaVersionId, Guid rootScoaId, bool isVisible, Guid parentScoaId)
		{
			var scoaCore = new ScoaDatabaseHelper(Core).GetScoaCore();
			var scoaVersion = new ScoaDatabaseHelper(Core).GetScoaVersionByInternalVersion(scoaVersionId);

			// The recursive CTE starts from the root row and keeps adding rows whose ParentSCOAId
			// is already in the tree, so the UPDATE covers the root and every descendant.
			string updateQuery = @"
				;WITH scoaTree AS(
						SELECT  SCOAId
						FROM	" + scoaVersion.ScoaTableName + @"
						WHERE   SCOAId = @SCOAId
						UNION ALL
						SELECT  scoa.SCOAId
						FROM	" + scoaVersion.ScoaTableName + @" scoa INNER JOIN
								scoaTree tree ON scoa.ParentSCOAId = tree.SCOAId
				)

				UPDATE " + scoaVersion.ScoaTableName + @" SET IsVisible = @IsVisible, IsSelected = @IsSelected WHERE SCOAId IN (SELECT SCOAId FROM scoaTree)";

			// The using blocks dispose the command and the connection, which closes the connection
			// even if ExecuteNonQuery throws.
			using (var conection = new System.Data.SqlClient.SqlConnection(scoaCore.Database.Connection.GetConnectionString()))
			{
				using (var command = conection.CreateCommand())
				{
					command.CommandText = updateQuery;
					command.CommandTimeout = SqlConstants.QueryTimeout;

					command.Parameters.AddWithValue("@IsVisible", isVisible);
					// IsSelected receives the same value as IsVisible, so hiding a subtree also
					// deselects it and showing one selects it.
					command.Parameters.AddWithValue("@IsSelected", isVisible);
					command.Parameters.AddWithValue("@SCOAId", rootScoaId);
					conection.Open();
					command.ExecuteNonQuery();
				}
			}

			// Only when showing a subtree, the loop walks up from parentScoaId, setting IsVisible
			// = 1 on each ancestor and then moving to that ancestor's ParentSCOAId, so the path up
			// to the shown subtree becomes visible; ancestors' IsSelected is left alone.
			if (isVisible)
			{
				string query = @"
				WHILE (@ParentScoa != '00000000-0000-0000-0000-000000000000')
				BEGIN
					UPDATE " + scoaVersion.ScoaTableName + @" SET IsVisible = 1 WHERE ScoaId = @ParentScoa
					SELECT @ParentScoa = ParentSCOAId FROM " + scoaVersion.ScoaTableName + @" WHERE SCOAId = @ParentScoa
				END";

				scoaCore.Database.Run(query, new Dictionary<string, object> {
					{ "@ParentScoa", parentScoaId }
				});
			}
		}


		public bool BreakdownDescriptionIsUnique(SegmentModel segment)
		{
			// True when no other row in the segment's table with InternalBreakDownNumber above 0
			// has the same Description; the segment's own ID is excluded, so saving it again does
			// not clash with itself.
			return Core.Database.RunScalar<int>(
			$@"SELECT COUNT(*) FROM {segment.TableName}
				WHERE Description = @Description
				AND InternalBreakDownNumber > 0
				AND ID != @ID"
			, new Dictionary<string, object>
			{
				{ "@Description", segment.Description },
				{ "@ID", segment.ID }
			}) == 0;
		}

		/// <summary>
		/// Updates this single row only; unlike UpdateScoaTreeIsVisible, it touches no children or
		/// parents.
		/// </summary>
		public void UpdateScoaTreeIsSelected(int scoaVersionId, Guid scoaId, bool isSelected)
		{
			var scoaCore = new ScoaDatabaseHelper(Core).GetScoaCore();
			var scoaVersion = new ScoaDatabaseHelper(Core).GetScoaVersionByInternalVersion(scoaVersionId);

			string query = "UPDATE " + scoaVersion.ScoaTableName + " SET IsSelected = @IsSelected WHERE SCOAId = @SCOAId";
			var parameters = new Dictionary<string, object>
			{
				{ "@IsSelected", isSelected },
				{ "@SCOAId", scoaId }
			};

			scoaCore.Database.Run(query, parameters);
		}

		public Dictionary<string, object> GetSegmentParameters(AccountExtension acc)
		{
			// Parameter names follow the SegmentModelNId pattern used for account columns;
			// segments are read as they stand, with no LoadSegments call, and a missing segment
			// yields 0 through GetSegmentId.
			return new Dictionary<string, object>
			{
				{ "@SegmentModel0Id", GetSegmentId(acc.Segment0) },
				{ "@SegmentModel1Id", GetSegmentId(acc.Segment1) },
				{ "@SegmentModel2Id", GetSegmentId(acc.Segment2) },
				{ "@SegmentModel3Id", GetSegmentId(acc.Segment3) },
				{ "@SegmentModel4Id", GetSegmentId(acc.Segment4) },
				{ "@SegmentModel5Id", GetSegmentId(acc.Segment5) },
				{ "@SegmentModel6Id", GetSegmentId(acc.Segment6) },
				{ "@SegmentModel7Id", GetSegmentId(acc.Segment7) },
				{ "@SegmentModel8Id", GetSegmentId(acc.Segment8) },
				{ "@SegmentModel9Id", GetSegmentId(acc.Segment9) },
				{ "@ID", acc.ID }
			};
		}

		/// <summary>
		/// Looks the segment up by Code alone in its own table and returns the first row's ID; a
		/// null segment or a blank code returns 0 without a query, and an unknown code also returns
		/// 0.
		/// </summary>
		public long GetSegmentId(SegmentModel segment)
		{
			if (string.IsNullOrWhiteSpace(segment?.Code))
			{
				return 0;
			}
			var tableSegment = Core.Database.FillTable($"select ID from {segment.TableName} where Code = @Code", new Dictionary<string, object>
			{
				{ "@Code", segment.Code }
			});

			if (tableSegment.Rows.Count != 0)
			{
				return tableSegment.Rows[0].FieldOrDefault<long>("ID");
			}
			return 0;
		}

		public IEnumerable<FunctionCoreNonCoreMapping> GetFunctionCoreNonCoreSelection()
		{
			// The SCOA version comes from freshly loaded MunicipalSettings on every call, and the
			// same id is bound to @ScoaId to filter accounts.
			var municipalSettings = new MunicipalSettings();
			municipalSettings.Load();

			var scoaVersion = new ScoaDatabaseHelper(Core).GetScoaVersionByInternalVersion(municipalSettings.CurrentDorderaSCOAVersionId);			
			var scoaTableName = scoaVersion.ScoaTableName;

			// The Functions CTE collects distinct segment-3 nodes of accounts in that version
			// along with their SCOA descriptions, joining across databases by prefixing the SCOA
			// database name. Each function (ShortDesc1) gets one NodeGuid through TOP 1, and its
			// Type is 'Both' when its rows carry more than one distinct ShortDesc2; otherwise it
			// is that single ShortDesc2. E.g. a function found with two distinct ShortDesc2 values
			// yields 'Both'.
			DataTable temp = Core.Database.FillTable(
				$@"WITH Functions AS
				(
					SELECT DISTINCT SM.NodeGuid, scoa.ShortDesc0, scoa.ShortDesc1, scoa.ShortDesc2 FROM {new AccountExtension(Core).TableName} AE
					LEFT JOIN {new SegmentModel(Core).TableName} SM ON AE.SegmentModel3Id = SM.ID
					LEFT JOIN [{new ScoaDatabaseHelper(Core).GetScoaDb(Core).Connection.Database}].dbo.[{scoaTableName}] SCOA ON SM.NodeGuid = SCOA.SCOAId
					WHERE AE.SCOAVersion = @ScoaId
				)

				SELECT O.[Function], 
					NodeGuid = ( SELECT TOP 1 NodeGuid FROM Functions FF WHERE O.[Function] = FF.ShortDesc1 ),
					[Type] = CASE WHEN O.DifferentTypes > 1 THEN 'Both'
						ELSE ( SELECT DISTINCT FS.ShortDesc2 FROM Functions FS WHERE FS.ShortDesc1 = O.[Function] ) END
				FROM (
					SELECT DISTINCT [Function] = FH.ShortDesc1,
						DifferentTypes = COUNT(DISTINCT ShortDesc2)
					FROM Functions FH
					GROUP BY FH.ShortDesc1
				) O",
				new Dictionary<string, object>{ {"@ScoaId", municipalSettings.CurrentDorderaSCOAVersionId} });

			List<FunctionCoreNonCoreMapping> functionNonCoreMappings = new List<FunctionCoreNonCoreMapping>();
			foreach (DataRow row in temp.Rows)
			{
				// GetMappingType throws on any Type other than its three known strings, so a
				// single unexpected ShortDesc2 makes the whole call fail.
				var coreFunction = new FunctionCoreNonCoreMapping()
				{
					Function = row.FieldOrDefault<string>("Function"),
					NodeGuid = row.FieldOrDefault<Guid>("NodeGuid"),
					Type = GetMappingType(row.FieldOrDefault<string>("Type"))
				};

				functionNonCoreMappings.Add(coreFunction);
			}

			return functionNonCoreMappings.AsEnumerable();
		}
		/// <summary>
		/// Fills both models from one flattened row for index i, e.g. i = 2 reads SegmentModel2Code
		/// and SegmentModelAllVersions2Id. The versioned model copies the shared fields from the
		/// SegmentModel and reads only Id, AccountNumberPrefix, Active, ShortCode and the ShortDesc
		/// columns under its own prefix.
		/// </summary>
		public void LoadSegmentModelAndAllVersionsFromDataRow(DataRow row, int i, out SegmentModel segmentModel, out SegmentModelAllVersions segmentModelAllVersions)
		{
			LoadSegmentModelFromDataRow(row, i, out segmentModel);
			
			segmentModelAllVersions = new SegmentModelAllVersions(Core)
			{
				AccountNumber = segmentModel.AccountNumber,
				AccountNumberPrefix = row.FieldOrDefault<string>($"SegmentModelAllVersions{i}AccountNumberPrefix"),
				Active = row.FieldOrDefault<bool>($"SegmentModelAllVersions{i}Active"),
				BreakDownSegmentParentGuid = segmentModel.BreakDownSegmentParentGuid,
				BreakDownSegmentParentId = segmentModel.BreakDownSegmentParentId,
				Code = segmentModel.Code,
				Description = segmentModel.Description,
				ID = row.FieldOrDefault<long>($"SegmentModelAllVersions{i}Id"),
				InternalBreakDownNumber = segmentModel.InternalBreakDownNumber,
				NodeGuid = segmentModel.NodeGuid,
				SCOAAccount = segmentModel.SCOAAccount,
				SCOAFile = segmentModel.SCOAFile,
				SCOAVersion = segmentModel.SCOAVersion,
				ShortCode = row.FieldOrDefault<string>($"SegmentModelAllVersions{i}ShortCode"),
				ShortDesc0 = row.FieldOrDefault<string>($"SegmentModelAllVersions{i}ShortDesc0"),
				ShortDesc1 = row.FieldOrDefault<string>($"SegmentModelAllVersions{i}ShortDesc1"),
				ShortDesc2 = row.FieldOrDefault<string>($"SegmentModelAllVersions{i}ShortDesc2"),
				ShortDesc3 = row.FieldOrDefault<string>($"SegmentModelAllVersions{i}ShortDesc3"),
				ShortDesc4 = row.FieldOrDefault<string>($"SegmentModelAllVersions{i}ShortDesc4"),
				ShortDescription = row.FieldOrDefault<string>($"SegmentModelAllVersions{i}ShortDescription")
			};
		}

		/// <summary>
		/// Returns the model both as the result and through the out parameter; NodeGuid is read
		/// only for indices below 6, so rows need no SegmentModel{i}Guid column for higher indices,
		/// which get Guid.Empty.
		/// </summary>
		public SegmentModel LoadSegmentModelFromDataRow(DataRow row, int i, out SegmentModel segmentModel)
		{			
			segmentModel = new SegmentModel(Core)
			{
				ID = row.FieldOrDefault<long>($"SegmentModel{i}Id"),
				Code = row.FieldOrDefault<string>($"SegmentModel{i}Code"),
				NodeGuid = i < 6 ? GetNodeGuidFromDataRow(row, i) : Guid.Empty,
				Description = row.FieldOrDefault<string>($"SegmentModel{i}Description"),
				SegmentNumber = row.FieldOrDefault<int>($"SegmentModel{i}SegmentNumber"),
				AccountNumber = row.FieldOrDefault<string>($"SegmentModel{i}AccountNumber"),
				NodeId = row.FieldOrDefault<long>($"SegmentModel{i}NodeId"),
				InternalBreakDownNumber = row.FieldOrDefault<int>($"SegmentModel{i}InternalBreakdownNumber"),
				BreakDownSegmentParentId = row.FieldOrDefault<long>($"SegmentModel{i}BreakDownSegmentParentId"),
				BreakDownSegmentParentGuid = row.FieldOrDefault<Guid>($"SegmentModel{i}BreakDownSegmentParentGuid"),
				SegmentId = row.FieldOrDefault<int>($"SegmentModel{i}SegmentId"),
				ParentSCOAId = row.FieldOrDefault<Guid>($"SegmentModel{i}ParentSCOAId"),
				SCOAFile = row.FieldOrDefault<string>($"SegmentModel{i}SCOAFile"),
				SCOALevel = row.FieldOrDefault<string>($"SegmentModel{i}SCOALevel"),
				VATStatus = row.FieldOrDefault<string>($"SegmentModel{i}VATStatus"),
				Principle = row.FieldOrDefault<string>($"SegmentModel{i}Principle"),
				BPostingLevel = row.FieldOrDefault<string>($"SegmentModel{i}BPostingLevel"),
				SCOAAccount = row.FieldOrDefault<string>($"SegmentModel{i}SCOAAccount"),
				BreakDownAllowed = row.FieldOrDefault<string>($"SegmentModel{i}BreakDownAllowed"),
				SCOAVersion = row.FieldOrDefault<int>($"SegmentModel{i}SCOAVersion")
			};

			return segmentModel;
		}

		/// <summary>
		/// Accepts the column typed either as Guid or as text, and the column must exist in the
		/// row's table. Text is cut to its first 36 characters, the length of a hyphenated GUID,
		/// before parsing, so trailing content is dropped; blank text gives Guid.Empty.
		/// </summary>
		public Guid GetNodeGuidFromDataRow(DataRow row, int i)
		{
			var columnName = $"SegmentModel{i}Guid";
			var columnIndex = row.Table.Columns.IndexOf(columnName);
			if (row.Table.Columns[columnIndex].DataType == typeof(Guid))
			{
				return row.FieldOrDefault<Guid>(columnName);
			}
			else
			{
				string val = row.FieldOrDefault<string>(columnName);
				if (!string.IsNullOrWhiteSpace(val))
				{
					return new Guid(val.Substring(0, 36));
				}

				return Guid.Empty;
			}
		}

		/// <summary>
		/// Matching is exact and case-sensitive; any other value, null included, throws
		/// ValidationException.
		/// </summary>
		public CoreNonCoreMappingType GetMappingType(string v)
		{
			switch (v)
			{
				case "Core Function":
					return CoreNonCoreMappingType.Core;
				case "Non-core Function":
					return CoreNonCoreMappingType.NonCore;
				case "Both":
					return CoreNonCoreMappingType.Both;
				default:
					throw new ValidationException("Could not properly retrieve mapping from function to core/non-core");
			}
		}
	}
}
