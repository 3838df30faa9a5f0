/*
 * Manages budget account extensions: loading them with their segments, validating and saving them
 * together with a matching all-versions copy, checking and carrying out deletion along with
 * dependent budget and virement lines, and pushing accounts into the Accounts table through a
 * stored procedure. CreateAccount chains the steps: segments are created, CreateUpdateAccount
 * writes the Accounts row and sets AccountId, Save stores segment model IDs, mapping fields and
 * the all-versions copy, and UpdateAccountUdfs then fills user-defined columns when an SDBIP is
 * linked. All work goes through the shared Core database, with some queries run on the connection
 * from ModelCoreProviderHelper.CoreFetcher instead. The SCOA helper field is built once per
 * service and is read only when the mapping table is chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lordenix;
using ElriDex.Enums;
using Severity = ElriDex.Enums.Severity;
using ElriDex.Helpers;
using ElriDex.Models;
using ElriDex.Models.Exceptions;
using Lordenix.Data.Databases;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using TorviVan.Controllers;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Models.IDP;

namespace BudgetModule.BLL.Services.Budgeting
{
	/// <summary>
	/// Overrides the Get, Save, Delete and CanDelete members of
	/// BaseController&lt;AccountExtension&gt; and adds account creation, deactivation and lookup
	/// helpers.
	/// </summary>
	public class AccountService : BaseController<AccountExtension>
	{
		/// <summary>
		/// Built in the constructor from Core; LoadIudfAndMtsfFields is the only reader, and it
		/// asks for the current SCOA table name.
		/// </summary>
		private readonly ScoaDatabaseHelper scoaDatabaseHelper;

		public AccountService(LordenixCore core) : base(core)
		{
			scoaDatabaseHelper = new ScoaDatabaseHelper(Core);
		}

	    /// <summary>
	    /// Loads the extension by ID and then its segments. No try/catch is used here, so an
	    /// exception from Load or LoadSegments reaches the caller instead of becoming a failed
	    /// result.
	    /// </summary>
	    public ActionResult<AccountExtension> GetWithSegments(long accountId)
	    {
            var account = new AccountExtension(Core);
            account.Load(accountId);
            account.LoadSegments();
	        return ActionResultHelpers.ReturnValid(account);
	    }

		/// <summary>
		/// Validation runs only when at least one account came back, so an empty list is returned
		/// as valid unchanged. Any exception, from either the load or the validation, becomes a
		/// failed result carrying null data.
		/// </summary>
		public override ActionResult<IEnumerable<AccountExtension>> Get()
		{
			try
			{
				var result = new AccountExtensionHelper(Core).GetAccountsWithSegments();
				if (result.Any())
				{
					result = new AccountValidationHelper(Core).ValidateAccounts(result);
				}

				return ActionResultHelpers.ReturnValid(result);
			}
			catch (Exception e)
			{
				return ActionResultHelpers.ReturnFailedException<IEnumerable<AccountExtension>>(null, e);
			}
		}
		/// <summary>
		/// Order matters: status is set, segments are loaded and saved so their model IDs exist,
		/// base validation runs, the all-versions copy is prepared and validated, mapping fields
		/// are loaded, the extension is written, the copy is saved with the extension ID, and any
		/// import row is removed. A null argument returns a failed result before anything is
		/// touched.
		/// </summary>
		public override ActionResult<AccountExtension> Save(AccountExtension data)
		{
			if (data == null)
			{
				return ActionResultHelpers.ReturnFailedException<AccountExtension>(null, new ArgumentNullException(nameof(data)));
			}
			
			// SetAccountStatus takes a collection, so the single account is wrapped in a
			// one-element array.
			var mscHelper = new MscoaHelper(Core);
			mscHelper.SetAccountStatus(new[] { data });

			// A new extension (ID zero or less) that already points at an account (AccountId above
			// zero) first gets an accounts all-versions copy built from it with the true flag and
			// saved.
			if (data.ID <= 0 && data.AccountId > 0)
			{
				new AccountsAllVersions().LoadFromAccountExtension(data, true).Save(false);
			}
			
			// Load segments in case they are not fully loaded.

			data.LoadSegments();
			
			// Ensure segments are all saved.
			// The account extension model allows us to fully configure an account and its segments in one, so we want to ensure the segments are crated.
			RetrieveSegmentModelIds(data);

			// The base validation result is returned as is on failure; on success its Data is what
			// the method returns at the end, not data directly.
			var result = ValidateSave(data);
			if (!result)
			{
				return result;
			}

			AccountExtensionAllVersions accountextensionversions;
			AccountExtensionAllVersionsService accountextensionallversionService = new AccountExtensionAllVersionsService(Core);
			// An existing extension must already have an all-versions row for its SCOA version and
			// ID; without one the edit is refused and nothing further is written.
			if (data.ID > 0)
			{
				accountextensionversions = accountextensionallversionService.GetAccountExtensionAllVersions(data.SCOAVersion, data.ID);
				if (accountextensionversions == null)
				{
					return ActionResultHelpers.ReturnFailedException<AccountExtension>(null, new BudgetModuleException($"Trying to edit AccountExtension with id {data.ID} but no copy of it exists in the all versions table. Edit blocked."));
				}
				accountextensionversions.UpdateFromAccountExtension(data);
			}
			else
			{
				// A new extension gets a copy built from the model and marked as new, because the
				// extension ID it should point at does not exist yet.
				accountextensionversions = new AccountExtensionAllVersions().LoadFromAccountExtension(data);
				accountextensionversions.SetNewAccountExtensionIndication(true);
			}

			// The copy is validated before the extension is written. Segments saved by
			// RetrieveSegmentModelIds and any accounts copy saved above are already stored by this
			// point.
			var validationresult = accountextensionallversionService.ValidateSave(accountextensionversions);

			if(!validationresult.Valid)
			{
				return ActionResultHelpers.ReturnFailedErrorCollection(data, validationresult.Messages);
			}

			// Mapping codes are looked up just before the write so that the saved row carries
			// them.
			LoadIudfAndMtsfFields(data);

			// Existing extensions are saved directly; new ones take the Upsert path below.
			if (data.ID > 0)
			{
				data.Save(false);
			}
			else
			{
				// New extensions are marked Saved. The names passed to Upsert are SdbipId and the
				// ten segment model ID columns.
				data.Status = Enums.Enums.AccountStatus.Saved;
				data.Upsert(new[]
				{
					nameof(AccountExtension.SdbipId),
					nameof(AccountExtension.SegmentModel0Id),
					nameof(AccountExtension.SegmentModel1Id),
					nameof(AccountExtension.SegmentModel2Id),
					nameof(AccountExtension.SegmentModel3Id),
					nameof(AccountExtension.SegmentModel4Id),
					nameof(AccountExtension.SegmentModel5Id),
					nameof(AccountExtension.SegmentModel6Id),
					nameof(AccountExtension.SegmentModel7Id),
					nameof(AccountExtension.SegmentModel8Id),
					nameof(AccountExtension.SegmentModel9Id)
				});
				// The copy is linked using data.ID after the upsert, and the new-indication flag
				// is cleared before the copy is saved.
				accountextensionversions.AccountExtensionId = data.ID;
				accountextensionversions.SetNewAccountExtensionIndication(false);
			}
			
			accountextensionallversionService.Save(accountextensionversions);

			// When the account came from an import row, the import ID is cleared on the model, the
			// import row is deleted by that ID, and the extension is saved again so it no longer
			// refers to the removed row.
			if (data.AccountExtensionImportId > 0)
			{
				var accountExtensionImportId = data.AccountExtensionImportId;
				data.AccountExtensionImportId = 0;
				Core.Database.Run($"DELETE FROM {new AccountExtensionImport(Core).TableName} WHERE ID = @id", new Dictionary<string, object>
				{
					{"@id", accountExtensionImportId }
				});
				data.Save(false);
			}
			
			return ActionResultHelpers.ReturnValid(result.Data);
		}

		/// <summary>
		/// Reads municipal settings on every call to choose the mapping table, then queries IUDF
		/// and MTSF codes and descriptions for the SCOA ID in data.Segment0.NodeGuid. Only the
		/// first result row is used; with no rows the four fields keep their current values.
		/// </summary>
		public void LoadIudfAndMtsfFields(AccountExtension data)
		{
			var manager = new MunicipalSettings(Core);
			manager.Load();

			string mappingTable;

			// When the current SCOA version is 6.1, the base mapping table name is used without
			// any suffix.
			if (manager.CurrentDorderaSCOAVersionId == (int)Enums.Enums.ScoaVersionInternal.SCOA_V6_1)
			{
				mappingTable = "_as_DORDERA_V_A1ScheduleMapping";
			}
			else
			{
				// The mapping table suffix comes from the text after the first 'V' or 'v' in the
				// current SCOA table name. For example, a name ending "V3" selects
				// "_as_DORDERA_V_A1ScheduleMapping3". Without such a letter, the base table is used.
				var scoaMappingVersionParts = scoaDatabaseHelper.GetCurrentScoaTableName().Split(new char[] { 'V', 'v' });
				// Split cuts at every V or v, so only the text between the first and the next such
				// letter is kept. For "ScoaV62" the parts are "Scoa" and "62", which gives
				// "...Mapping62". If V is the last character, the part is empty and the base name
				// results.
				if (scoaMappingVersionParts.Length > 1)
				{
					var scoaMappingVersion = scoaMappingVersionParts[1];
					mappingTable = "_as_DORDERA_V_A1ScheduleMapping" + scoaMappingVersion;
				}
				else
				{
					mappingTable = "_as_DORDERA_V_A1ScheduleMapping";
				}
			}

			string query = $@"SELECT
IudfMapping.SCOAID,
U.Code As IudfMappingCode,
U.Name As IudfMappingDescription,
M.Code As MtsfMappingCode,
M.Name As MtsfMappingDescription
 FROM (
	SELECT
		SCOAID, 
		RIGHT(Mapping, Len(Mapping) - 17 ) as Mapping
	FROM SCOA.DBO.{mappingTable}
		WHERE  (mapping LIKE 'I%')
		) IudfMapping
LEFT JOIN _as_DORDERA_Iudf U on U.Name = RTRIM(LTRIM(IudfMapping.Mapping))
LEFT JOIN (
	SELECT
		SCOAID, 
		RIGHT(Mapping, Len(Mapping) - 17 ) as Mapping
	FROM SCOA.DBO.{mappingTable}
		WHERE  (mapping LIKE 'M%')
		) MtsfMapping ON IudfMapping.SCOAID = MtsfMapping.SCOAID
LEFT JOIN _as_DORDERA_Mtsf M on M.Name = RTRIM(LTRIM(MtsfMapping.Mapping))
Where IudfMapping.SCOAID = @Scoaid";

			// The SCOA ID parameter comes from Segment0, so the account's first segment must be
			// loaded before this call.
			var resulttable = Core.Database.FillTable(query, new Dictionary<string, object> { { "Scoaid", data.Segment0.NodeGuid } });

			if (resulttable.Rows.Count > 0)
			{
				data.IudfMappingCode = resulttable.Rows[0].FieldOrDefault<string>("IudfMappingCode");
				data.IudfMappingDescription = resulttable.Rows[0].FieldOrDefault<string>("IudfMappingDescription");
				data.MtsfMappingCode = resulttable.Rows[0].FieldOrDefault<string>("MtsfMappingCode");
				data.MtsfMappingDescription = resulttable.Rows[0].FieldOrDefault<string>("MtsfMappingDescription");
			}
		}

		/// <summary>
		/// Deletes in sequence: the extension, its all-versions copy for the same SCOA version and
		/// ID, every budget line with this AccountExtensionId, and every virement line whose From
		/// or To account is this ID. The deletes run only when CanDelete returns no errors; a null
		/// argument returns a "data not found" failure.
		/// </summary>
		public override ActionResult<AccountExtension> Delete(AccountExtension data)
		{
			if (data == null)
			{
				return ActionResultHelpers.ReturnFailedException<AccountExtension>(null, new BudgetModuleException("data not found"));
			}

			var result = CanDelete(data);

			if (result.HasErrors())
			{
				return ActionResultHelpers.ReturnFailedErrorCollection<AccountExtension>(data, result);
			}

			// Delete account extension
			data.Delete();

			// Delete allversions
			var allversionsobject = new AccountExtensionAllVersionsService(Core).GetAccountExtensionAllVersions(data.SCOAVersion, data.ID);
			if (allversionsobject != null)
			{
				allversionsobject.Delete();
			}

			// Delete budget lines
			var budgetLines = new BudgetLine();
			// GetList filters on the keys of this dictionary, so only budget lines for this
			// extension are returned.
			var budgetLineParameters = new Dictionary<string, object>();
			budgetLineParameters.Add("AccountExtensionId", data.ID);
			foreach (var budgetLine in budgetLines.GetList<BudgetLine>(budgetLineParameters))
			{
				budgetLine.Delete();
			}
			
			//Delete any virementlines it might be apart of
			IDatabaseObject db = ModelCoreProviderHelper.CoreFetcher().Database;
			var query = "SELECT * FROM dbo._as_DORDERA_VirementLine amvl WHERE amvl.FromAccountId = @ID OR amvl.ToAccountId = @ID";
			var parameters = new Dictionary<string, object>
			{
				{ "@ID", data.ID }
			};
			var linesToDelete = DataAwareObjectHelper.DataTableToList<VirementLine>(db.FillTable(query, parameters));

			foreach (var line in linesToDelete)
			{
				line.Delete();
			}

			return ActionResultHelpers.ReturnValid(data);
		}
		
		/// <summary>
		/// Runs every check and collects all failures instead of stopping at the first, each as a
		/// Critical error. Blocking cases are a Created or ReOpened status, budget lines with a
		/// full-year amount above zero, a match in the Accounts table, and virement lines or
		/// transactions in batches whose Status is 4.
		/// </summary>
		public override ErrorCollection CanDelete(AccountExtension data)
		{
			var errors = new ErrorCollection();
			if (data.Status == Enums.Enums.AccountStatus.Created || data.Status == Enums.Enums.AccountStatus.ReOpened)
			{
				errors.Add(Severity.Critical, "data cannot be deleted because it is already created");
			}

			// Only budget lines with FullYearAmount above zero block deletion; lines at zero or
			// below pass this check and are then removed by Delete.
			var query = $@"
				SELECT * FROM dbo._as_DORDERA_BudgetLine ambl
				WHERE ambl.AccountExtensionId = @ID
				AND ambl.FullYearAmount > 0";
			var hasValue = (ModelCoreProviderHelper.CoreFetcher().Database.FillTable(query, new Dictionary<string, object> { { "@ID", data.ID } }).Rows.Count > 0);
			if (hasValue)
				errors.Add(Severity.Critical, $"There are still budgets linked to account {data.Name}");
			
			// The Accounts check runs only when the extension is linked (AccountId above zero). A
			// row matching either the linked AccountLink or a Master_Sub_Account equal to the
			// account name produces the error.
			if (data.AccountId > 0)
			{
				//If linked to an evo account - check that another account does not have an exact match to this account to avoid unintentional deletion of the evo account
				query =
					$@"
					SELECT * FROM dbo.Accounts a
					WHERE a.AccountLink = @AccountLink OR a.Master_Sub_Account = @Name";
				hasValue = ModelCoreProviderHelper.CoreFetcher().Database.FillTable(query, new Dictionary<string, object> { { "@AccountLink", data.AccountId }, {"@Name", data.Name} }).Rows.Count > 0;
				if (hasValue)
					errors.Add(Severity.Critical, $"Could not delete account {data.Name} because it has been pushed to Evolution");

			}

			//Don't delete accounts that are already linked to an approved virement
			query =
				$@"SELECT * FROM dbo._as_dordera_VirementLine aevl
				LEFT JOIN dbo._as_DORDERA_VirementBatch aevb ON aevl.VirementBatchId = aevb.ID
				WHERE aevb.Status = 4 AND (
					aevl.FromAccountId = @ID OR
					aevl.ToAccountId = @ID)";
			hasValue = ModelCoreProviderHelper.CoreFetcher().Database.FillTable(query, new Dictionary<string, object> { { "@ID", data.ID } }).Rows.Count > 0;
			if (hasValue)
				errors.Add(Severity.Critical, $"There are virement lines linked to account {data.Name} which can therefore not be deleted");

			// Virement transactions are matched on the linked AccountId, not on the extension ID
			// as the virement lines were.
			query =
				$@"SELECT * FROM dbo._as_DORDERA_VirementTransaction amvt
				LEFT JOIN dbo._as_DORDERA_VirementBatch aevb ON amvt.VirementBatchId = aevb.ID
				WHERE aevb.Status = 4 AND amvt.AccountId = @AccountLink";
			hasValue = ModelCoreProviderHelper.CoreFetcher().Database.FillTable(query, new Dictionary<string, object> { { "@AccountLink", data.AccountId } }).Rows.Count > 0;
			if (hasValue)
				errors.Add(Severity.Critical, $"There are virement transactions linked to account {data.Name} which can therefore not be deleted");
			
			return errors;
		}

		/// <summary>
		/// Segments are created first so CreateUpdateAccount can pass their segment IDs to the
		/// stored procedure. The procedure result sets AccountId before Save runs. A failed Save
		/// throws instead of returning, and the UDF update runs only for accounts with an SDBIP.
		/// </summary>
		public void CreateAccount(AccountExtension account)
		{
			account.LoadSegments();

			// The null-conditional calls skip segments that were not loaded, so accounts with
			// fewer than ten segments still work.
			account.Segment0?.CreateSegment(account.SCOAVersion);
			account.Segment1?.CreateSegment(account.SCOAVersion);
			account.Segment2?.CreateSegment(account.SCOAVersion);
			account.Segment3?.CreateSegment(account.SCOAVersion);
			account.Segment4?.CreateSegment(account.SCOAVersion);
			account.Segment5?.CreateSegment(account.SCOAVersion);
			account.Segment6?.CreateSegment(account.SCOAVersion);
			account.Segment7?.CreateSegment(account.SCOAVersion);
			account.Segment8?.CreateSegment(account.SCOAVersion);
			account.Segment9?.CreateSegment(account.SCOAVersion);
            
			CreateUpdateAccount(account);
			
			// The ActionResult is tested as a boolean, as in Save; any failed result turns into a
			// BudgetModuleException with a general message.
			var saveResult = Save(account);
			if (!saveResult)
			{
				throw new BudgetModuleException("Saving account has failed");
			}

			// Without a positive SdbipId there are no IDP, SDBIP, MTSF or IUDF references to
			// write, so the method stops here.
			if (account.SdbipId <= 0)
			{
				return;
			}

			UpdateAccountUdfs(account);
		}

		/// <summary>
		/// Looks up the account by ID through the filtered accounts query and insists on exactly
		/// one match. Zero or more than one match returns a failed result with a message naming the
		/// ID.
		/// </summary>
		public ActionResult<AccountExtension> GetSageAccount(int accountId)
		{
			var accounts = new MscoaHelper(Core).GetFilteredEvoAccounts(new[] { accountId });

			if (!accounts.Any())
			{
				return ActionResultHelpers.ReturnFailedException<AccountExtension>(null, new BudgetModuleException($"No account was found for accountId: {accountId}"));
			}

			if (accounts.Count > 1)
			{
				return ActionResultHelpers.ReturnFailedException<AccountExtension>(null, new BudgetModuleException($"Multiple accounts were found with accountId: {accountId}"));
			}

			return ActionResultHelpers.ReturnValid(accounts[0]);
		}

		#region Private methods

		/// <summary>
		/// Gathers tax types from the Item segment's VAT status, picks the external description,
		/// prepares the accounts all-versions copy, then calls the add/update stored procedure and
		/// stores its result in AccountId. Any validation failure or missing copy throws before the
		/// procedure runs.
		/// </summary>
		private void CreateUpdateAccount(AccountExtension account)
		{
			#region Get Scoa user defined fields
			// Get correct mscoa codes for Tax Type Link
			var itemsegment = new SegmentHelper(Core).GetSegmentFromAccount(new SegmentHelper(Core).FindSegmentNumber("Item"), account);

			var core = ModelCoreProviderHelper.CoreFetcher;
			var taxTypeLinks = core().Database.FillTable($"SELECT ID from {new TaxTypeLink().TableName} where LOWER(VatStatus) = LOWER(@VatStatus)", new Dictionary<string, object>
			{
			{"@VatStatus", itemsegment.VATStatus}
			});

			var invoicingTaxTypeId = 0;
			var creditNotesTaxTypeId = 0;
			var goodsReceivedTaxTypeId = 0;
			var returnsToSupplierTaxTypeId = 0;


			// Only the first matching link is used. Blank tax type IDs become 0, and non-numeric
			// text makes int.Parse throw. With no matching link all four IDs stay 0.
			if (taxTypeLinks.Rows.Count >= 1)
			{
				var taxTypeLinkId = taxTypeLinks.Rows[0].FieldOrDefault<long>("ID");
				var taxTypeLink = new TaxTypeLink().LoadById(taxTypeLinkId);
				invoicingTaxTypeId = string.IsNullOrWhiteSpace(taxTypeLink.InvoicingTaxTypeId) ? 0 : int.Parse(taxTypeLink.InvoicingTaxTypeId);
				creditNotesTaxTypeId = string.IsNullOrWhiteSpace(taxTypeLink.CreditNotesTaxTypeId) ? 0 : int.Parse(taxTypeLink.CreditNotesTaxTypeId);
				goodsReceivedTaxTypeId = string.IsNullOrWhiteSpace(taxTypeLink.GoodsReceivedTaxTypeId) ? 0 : int.Parse(taxTypeLink.GoodsReceivedTaxTypeId);
				returnsToSupplierTaxTypeId = string.IsNullOrWhiteSpace(taxTypeLink.ReturnsToSupplierTaxTypeId) ? 0 : int.Parse(taxTypeLink.ReturnsToSupplierTaxTypeId);
			}

			// A new account (AccountId zero or less) uses its own Description; an existing one
			// reads cExtDescription from its Accounts row.
			var evoDescription = account.AccountId <= 0 ? account.Description : ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<string>(
				$"SELECT cExtDescription FROM Accounts WHERE AccountLink = @AccountId",
				new Dictionary<string, object>
				{
					{ "@AccountId", account.AccountId}
				});
			#endregion

			AccountsAllVersions accountAllVersions;
			// An existing account must already have an all-versions row for its AccountLink and
			// SCOA version, and that row is updated from the model; otherwise the method throws.
			if (account.AccountId > 0)
			{
				accountAllVersions = new AccountsAllVersions().GetList<AccountsAllVersions>(new Dictionary<string, object>
					{
						{ "AccountLink", account.AccountId },
						{ "SCOAVersion", account.SCOAVersion },
					}).FirstOrDefault();
				

				

				if (accountAllVersions == null)
				{
					throw new BudgetModuleException("Updating account has failed because no copy was found in the all versions table");
				}

				accountAllVersions.UpdateFromAccountExtension(account);
			}
			else
			{
				accountAllVersions = new AccountsAllVersions().LoadFromAccountExtension(account, false);
				accountAllVersions.SetNewAccountExtensionIndication(true);
			}

			// Only the first validation message goes into the exception, even when there are
			// several.
			var valerrors = accountAllVersions.GetValidationErrors();
			if (valerrors.HasErrors())
			{
				throw new BudgetModuleException(valerrors.Errors[0].Message);
			}

			// Null names and descriptions become empty strings and missing segments become 0. The
			// SQL below declares the other procedure arguments with zero or empty values, runs the
			// procedure and selects its return code, which becomes the new AccountId.
			var parameters = new Dictionary<string, object>
			{
				// Required
				["GLAccountID"] =account.AccountId,
				["@Dept"] = "",
				["@Brch"] = "",
				["@MastSubAcc"] = account.Name ?? "",
				["@AccountName"] = account.Name ?? "",
				["@AccountType"] = account.AccountType,
				["@AllowJr"] = true,
				["@Desc"] = account.Description ?? "",
				["@CaseAcc"] = "",
				["@Active"] = true,
				["@iReportCategoryID"] = account.ReportCategory,
				["@iGLSegment0ID"] = account.Segment0?.SegmentId ?? 0,
				["@iGLSegment1ID"] = account.Segment1?.SegmentId ?? 0,
				["@iGLSegment2ID"] = account.Segment2?.SegmentId ?? 0,
				["@iGLSegment3ID"] = account.Segment3?.SegmentId ?? 0,
				["@iGLSegment4ID"] = account.Segment4?.SegmentId ?? 0,
				["@iGLSegment5ID"] = account.Segment5?.SegmentId ?? 0,
				["@iGLSegment6ID"] = account.Segment6?.SegmentId ?? 0,
				["@iGLSegment7ID"] = account.Segment7?.SegmentId ?? 0,
				["@iGLSegment8ID"] = account.Segment8?.SegmentId ?? 0,
				["@iGLSegment9ID"] = account.Segment9?.SegmentId ?? 0,


				["@cExtDescription"] = evoDescription ?? "",

				["@AllowPurchases"] = true,
				["@AllowSales"] = true,
				["@INVTaxTypeID"] = invoicingTaxTypeId,
				["@CRNTaxTypeID"] = creditNotesTaxTypeId,
				["@GRVTaxTypeID"] = goodsReceivedTaxTypeId,
				["@RTSTaxTypeID"] = returnsToSupplierTaxTypeId,

			};

			// Can't move this to the budget module db because of the link to Evolution database table
			account.AccountId = ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<int>(@"DECLARE @RC int
-- DECLARE @GLAccountID int = @ID
DECLARE @iBranchID int = 0
-- DECLARE @MastSubAcc varchar(41) = ''
DECLARE @AccountLevel int = 0
-- DECLARE @AccountName varchar(41) = ''
DECLARE @SubAccOfLink int = 0
-- DECLARE @Dept varchar(10) = @Department
-- DECLARE @Brch varchar(10) = @Branch
-- DECLARE @AccountType int
-- DECLARE @AllowJr bit
-- DECLARE @Desc varchar(255)
-- DECLARE @CaseAcc varchar(10)
-- DECLARE @Active bit
DECLARE @NextChequeNum varchar(20) = ''
-- DECLARE @iReportCategoryID int
-- DECLARE @iGLSegment0ID int
-- DECLARE @iGLSegment1ID int
-- DECLARE @iGLSegment2ID int
-- DECLARE @iGLSegment3ID int
-- DECLARE @iGLSegment4ID int
-- DECLARE @iGLSegment5ID int
-- DECLARE @iGLSegment6ID int
-- DECLARE @iGLSegment7ID int
-- DECLARE @iGLSegment8ID int
-- DECLARE @iGLSegment9ID int
-- DECLARE @cExtDescription varchar(255)
-- DECLARE @INVTaxTypeID int = 0
-- DECLARE @CRNTaxTypeID int = 0
-- DECLARE @GRVTaxTypeID int = 0
-- DECLARE @RTSTaxTypeID int = 0
-- DECLARE @AllowSales bit
-- DECLARE @AllowPurchases bit
DECLARE @OldSubAccOfLink int = 0
DECLARE @MBReportingCategoryID int = 0
DECLARE @MBCashFlowCategoryID int = 0
DECLARE @MBIsAsset bit = 0
DECLARE @MBIsGrant bit = 0
DECLARE @MBAssetClassificationID int = 0
DECLARE @MBAssetCategoryID int = 0
DECLARE @MBAssetTypeID int = 0
DECLARE @MBGrantLevel1TypeID int = 0
DECLARE @MBGrantLevel2TypeID int = 0
DECLARE @MBGrantLevel3TypeID int = 0
DECLARE @IsBranchLoanAccount bit = 0
DECLARE @IsForBankCurAcc bit = 0
DECLARE @ForBankCurID int = 0
DECLARE @ForeignPEXAccID int = 0
DECLARE @ForeignLEXAccID int = 0
DECLARE @RevalueWithSellingRate bit = 0
DECLARE @IncludeInPaymentsBasedTax bit = 0
DECLARE @BankName varchar(40) = ''
DECLARE @BankAccountName varchar(50) = ''
DECLARE @BankCode varchar(15) = ''
DECLARE @AccountNumber varchar(40) = ''
DECLARE @BranchName varchar(30) = ''
DECLARE @BranchNumber varchar(30) = ''
DECLARE @BankRefNumber varchar(30) = ''

-- TODO: Set parameter values here.

EXECUTE @RC = [dbo].[_bspAddUpdateGLAccount]
   @GLAccountID
  ,@iBranchID
  ,@MastSubAcc
  ,@AccountLevel
  ,@AccountName
  ,@SubAccOfLink
  ,@Dept
  ,@Brch
  ,@AccountType
  ,@AllowJr
  ,@Desc
  ,@CaseAcc
  ,@Active
  ,@NextChequeNum
  ,@iReportCategoryID
  ,@iGLSegment0ID
  ,@iGLSegment1ID
  ,@iGLSegment2ID
  ,@iGLSegment3ID
  ,@iGLSegment4ID
  ,@iGLSegment5ID
  ,@iGLSegment6ID
  ,@iGLSegment7ID
  ,@iGLSegment8ID
  ,@iGLSegment9ID
  ,@cExtDescription
  ,@INVTaxTypeID
  ,@CRNTaxTypeID
  ,@GRVTaxTypeID
  ,@RTSTaxTypeID
  ,@AllowSales
  ,@AllowPurchases
  ,@OldSubAccOfLink
  ,@MBReportingCategoryID
  ,@MBCashFlowCategoryID
  ,@MBIsAsset
  ,@MBIsGrant
  ,@MBAssetClassificationID
  ,@MBAssetCategoryID
  ,@MBAssetTypeID
  ,@MBGrantLevel1TypeID
  ,@MBGrantLevel2TypeID
  ,@MBGrantLevel3TypeID
  ,@IsBranchLoanAccount
  ,@IsForBankCurAcc
  ,@ForBankCurID
  ,@ForeignPEXAccID
  ,@ForeignLEXAccID
  ,@RevalueWithSellingRate
  ,@IncludeInPaymentsBasedTax
  ,@BankName
  ,@BankAccountName
  ,@BankCode
  ,@AccountNumber
  ,@BranchName
  ,@BranchNumber
  ,@BankRefNumber

SELECT @RC;", parameters);

			// The copy now points at the AccountId returned by the procedure, is no longer flagged
			// as new, and is saved.
			accountAllVersions.AccountLink = account.AccountId;
			accountAllVersions.SetNewAccountExtensionIndication(false);
			accountAllVersions.Save(false);
		}

		/// <summary>
		/// Each of the ten segments is either saved or matched to an existing segment model for the
		/// account's SCOA version, and the resulting IDs are put on the account so the extension
		/// row can reference them.
		/// </summary>
		private void RetrieveSegmentModelIds(AccountExtension account)
		{
			account.SegmentModel0Id = SegmentSaveHelper.SaveSegmentOrRetrieveId(Core, account.Segment0, account.SCOAVersion);
			account.SegmentModel1Id = SegmentSaveHelper.SaveSegmentOrRetrieveId(Core, account.Segment1, account.SCOAVersion);
			account.SegmentModel2Id = SegmentSaveHelper.SaveSegmentOrRetrieveId(Core, account.Segment2, account.SCOAVersion);
			account.SegmentModel3Id = SegmentSaveHelper.SaveSegmentOrRetrieveId(Core, account.Segment3, account.SCOAVersion);


			account.SegmentModel4Id = SegmentSaveHelper.SaveSegmentOrRetrieveId(Core, account.Segment4, account.SCOAVersion);

            account.SegmentModel5Id = SegmentSaveHelper.SaveSegmentOrRetrieveId(Core, account.Segment5, account.SCOAVersion);
			account.SegmentModel6Id = SegmentSaveHelper.SaveSegmentOrRetrieveId(Core, account.Segment6, account.SCOAVersion);

            account.SegmentModel7Id = SegmentSaveHelper.SaveSegmentOrRetrieveId(Core, account.Segment7, account.SCOAVersion);
			account.SegmentModel8Id = SegmentSaveHelper.SaveSegmentOrRetrieveId(Core, account.Segment8, account.SCOAVersion);
			account.SegmentModel9Id = SegmentSaveHelper.SaveSegmentOrRetrieveId(Core, account.Segment9, account.SCOAVersion);
		}

		/// <summary>
		/// The all-versions copy is looked up first, so a missing copy throws before the Accounts
		/// row is changed. After that, ActiveAccount is cleared in Accounts and the copy is saved
		/// with Active set to false.
		/// </summary>
		public void SetAccountInActive(AccountExtension account)
		{

			var accountAllVersions = new AccountsAllVersions(Core).GetList<AccountsAllVersions>(new Dictionary<string, object>
			{
				{ "AccountLink", account.AccountId },
				{ "SCOAVersion", account.SCOAVersion },
			}).FirstOrDefault();

			if (accountAllVersions == null)
			{
				throw new BudgetModuleException("Setting account as inactive has failed because no copy was found in the all versions table");
			}

			Core.Database.Run($@"UPDATE Accounts
   SET ActiveAccount = 0
 WHERE AccountLink = @AccountId", new Dictionary<string, object>
			{
				{ "@AccountId", account.AccountId }
			});

			accountAllVersions.Active = false;
			accountAllVersions.Save(false);
		}

		/// <summary>
		/// Builds every UDF value and writes them to the Accounts row matching AccountId in one
		/// UPDATE. IDP and SDBIP codes are cut to 50 characters and stay null when Sdbip or Idp is
		/// null. MTSF and IUDF codes are loaded only for IDs above zero and are otherwise empty.
		/// </summary>
		private void UpdateAccountUdfs(AccountExtension account)
		{
		    var idpCode = Truncate(account.Sdbip?.Idp?.Code, 50);
		    var sdbipCode = Truncate(account.Sdbip?.Code, 50);
		    var mtsfCode = account.Sdbip?.MtsfId > 0 ? Truncate(new Mtsf(Core).LoadById(account.Sdbip.MtsfId)?.Code, 50) : string.Empty;
            var iudfCode = account.Sdbip?.IudfId > 0 ? Truncate(new Iudf(Core).LoadById(account.Sdbip.IudfId)?.Code, 50) : string.Empty;

			// The names held in the all-versions copies for SCOA versions 1 and 2 fill
			// ucAccountName61 and ucAccountName62; a missing copy gives an empty string.
			string masterSubAccountSCOAv1 = new AccountsAllVersions().GetList<AccountsAllVersions>(new Dictionary<string, object>
				{
					{ "AccountLink", account.AccountId },
					{ "SCOAVersion", 1},
				}).FirstOrDefault()?.Master_Sub_Account ?? "";

			string masterSubAccountSCOAv2 = new AccountsAllVersions().GetList<AccountsAllVersions>(new Dictionary<string, object>
				{
					{ "AccountLink", account.AccountId },
					{ "SCOAVersion", 2},
				}).FirstOrDefault()?.Master_Sub_Account ?? "";

			// Six segments each supply a guid, code and description through GetUdf. Regional and
			// Costing fill the Region and Cost columns.
			string ucGLProjectGuidCode = GetUdf(account, "Project", "Guid");
			string ucGLLongProjectCode = GetUdf(account, "Project", "Code");
			string ucGLLongProjectCodeDescription = GetUdf(account, "Project", "Description");


	        string ucGLItemGuidCode = GetUdf(account, "Item", "Guid");
			string ucGLLongItemCode = GetUdf(account, "Item", "Code");
			string ucGLLongItemCodeDescription = GetUdf(account, "Item", "Description");


	        string ucGLFundGuidCode = GetUdf(account, "Fund", "Guid");
			string ucGLLongFundCode = GetUdf(account, "Fund", "Code");
			string ucGLLongFundCodeDescription = GetUdf(account, "Fund", "Description");


	        string ucGLFunctionGuidCode = GetUdf(account, "Function", "Guid");
			string ucGLLongFunctionCode = GetUdf(account, "Function", "Code");
			string ucGLLongFunctionCodeDescription = GetUdf(account, "Function", "Description");


	        string ucGLRegionGuidCode = GetUdf(account, "Regional", "Guid");
			string ucGLLongRegionalCode = GetUdf(account, "Regional", "Code");
			string ucGLLongRegionalCodeDescription = GetUdf(account, "Regional", "Description");


	        string ucGLCostGuidCode = GetUdf(account, "Costing", "Guid");
			string ucGLLongCostingCode = GetUdf(account, "Costing", "Code");
			string ucGLLongCostingCodeDescription = GetUdf(account, "Costing", "Description");

			var core = ModelCoreProviderHelper.CoreFetcher;
			core().Database.Run(@"UPDATE Accounts
SET ucGLSIDPRef = @IDPRef,
ucGLSSDBIPRef = @SDBIPRef,
ucGLSMTSFRef = @MTSFRef,
ucGLSIUDFRef = @IUDFRef,
uiSCOAVersion = @SCOAVersion,
ucAccountName61 = @ucAccountName61,
ucAccountName62 = @ucAccountName62,
ucGLProjectGuidCode = @ucGLProjectGuidCode,
ucGLLongProjectCode = @ucGLLongProjectCode,
ucGLLongProjectCodeDescription = @ucGLLongProjectCodeDescription,
ucGLItemGuidCode = @ucGLItemGuidCode,
ucGLLongItemCode = @ucGLLongItemCode,
ucGLLongItemCodeDescription = @ucGLLongItemCodeDescription,
ucGLFundGuidCode = @ucGLFundGuidCode,
ucGLLongFundCode = @ucGLLongFundCode,
ucGLLongFundCodeDescription = @ucGLLongFundCodeDescription,
ucGLFunctionGuidCode = @ucGLFunctionGuidCode,
ucGLLongFunctionCode = @ucGLLongFunctionCode,
ucGLLongFunctionCodeDescription = @ucGLLongFunctionCodeDescription,
ucGLRegionGuidCode = @ucGLRegionGuidCode,
ucGLLongRegionalCode = @ucGLLongRegionalCode,
ucGLLongRegionalCodeDescription = @ucGLLongRegionalCodeDescription,
ucGLCostGuidCode = @ucGLCostGuidCode,
ucGLLongCostingCode = @ucGLLongCostingCode,
ucGLLongCostingCodeDescription = @ucGLLongCostingCodeDescription
WHERE AccountLink = @AccountID", new Dictionary<string, object>
			{
				{ "@IDPRef",  idpCode},
				{ "@SDBIPRef", sdbipCode},
				{ "@MTSFRef", mtsfCode},
				{"@IUDFRef", iudfCode},
				{ "@AccountID", account.AccountId},
				{"@SCOAVersion", account.SCOAVersion},
				{ "ucAccountName61",  masterSubAccountSCOAv1},
				{ "ucAccountName62", masterSubAccountSCOAv2 },
				{ "@ucGLProjectGuidCode", ucGLProjectGuidCode},
				{"@ucGLLongProjectCode", ucGLLongProjectCode},
				{ "@ucGLLongProjectCodeDescription", ucGLLongProjectCodeDescription },
				{ "@ucGLItemGuidCode",  ucGLItemGuidCode},
				{ "@ucGLLongItemCode", ucGLLongItemCode },
				{ "@ucGLLongItemCodeDescription", ucGLLongItemCodeDescription },
                { "@ucGLFundGuidCode",  ucGLFundGuidCode},
                { "@ucGLLongFundCode", ucGLLongFundCode },
                { "@ucGLLongFundCodeDescription", ucGLLongFundCodeDescription },
                { "@ucGLFunctionGuidCode",  ucGLFunctionGuidCode},
                { "@ucGLLongFunctionCode", ucGLLongFunctionCode },
                { "@ucGLLongFunctionCodeDescription", ucGLLongFunctionCodeDescription },
                { "@ucGLRegionGuidCode",  ucGLRegionGuidCode},
                { "@ucGLLongRegionalCode", ucGLLongRegionalCode },
                { "@ucGLLongRegionalCodeDescription", ucGLLongRegionalCodeDescription },
                { "@ucGLCostGuidCode",  ucGLCostGuidCode},
                { "@ucGLLongCostingCode", ucGLLongCostingCode },
                { "@ucGLLongCostingCodeDescription", ucGLLongCostingCodeDescription }
			});
		}

		/// <summary>
		/// Returns null or empty input unchanged and otherwise keeps at most maxLength characters.
		/// With maxLength 50, a 60-character code becomes its first 50 characters, and a
		/// 50-character code is returned whole.
		/// </summary>
		public static string Truncate(string value, int maxLength)
		{
			if (string.IsNullOrEmpty(value)) return value;
			return value.Length <= maxLength ? value : value.Substring(0, maxLength); 
		}

		/// <summary>
		/// Finds the segment number from the segment name, takes that segment from the account, and
		/// returns its node guid as text, its account number, or its description. An unknown
		/// property name gives an empty string.
		/// </summary>
		public string GetUdf(AccountExtension account, string segment, string property)
		{
			var segmentModel = new SegmentHelper(Core).GetSegmentFromAccount(new SegmentHelper(Core).FindSegmentNumber(segment), account);

			switch (property)
			{
				case "Guid":
					return segmentModel.NodeGuid.ToString();
				case "Code":
					return segmentModel.AccountNumber;
				case "Description":
					return segmentModel.Description;
				default:
					return "";
			}
		}


		/// <summary>
		/// Get an account by searching the segment nodes' guids for a unique account
		/// </summary>
		/// <param name="projectGuid"></param>
		/// <param name="itemGuid"></param>
		/// <param name="fundGuid"></param>
		/// <param name="functionGuid"></param>
		/// <param name="regionalGuid"></param>
		/// <param name="costingGuid"></param>
        /// <param name="mscDescription"></param>
		public AccountExtension GetBySegmentGuids(string projectGuid, string itemGuid, string fundGuid, string functionGuid, string regionalGuid, string costingGuid, string mscDescription)
		{
			// Basic validations
			if (string.IsNullOrWhiteSpace(projectGuid) || string.IsNullOrWhiteSpace(itemGuid) || string.IsNullOrWhiteSpace(fundGuid) ||
				string.IsNullOrWhiteSpace(functionGuid) || string.IsNullOrWhiteSpace(regionalGuid) || string.IsNullOrWhiteSpace(costingGuid))
			{
				// All six segment guids are required; mscDescription is optional and only narrows
				// the search when it is given.
				throw new ValidationException("Not all mandatory segment guids have been filled in.");
			}

			var account = new AccountExtension(Core);

			// Only the table name is needed here, for the joins below.
			var segmentModel = new SegmentModel(Core).TableName;
			
		    var sql = new StringBuilder();

		    // The first six segment model columns are joined so that each segment's NodeGuid can
		    // be compared with the supplied guid.
		    sql.AppendLine($@"SELECT A.* FROM {account.TableName} A
					LEFT JOIN  {segmentModel} S0 on S0.ID =  A.SegmentModel0Id
					LEFT JOIN  {segmentModel} S1 on S1.ID =  A.SegmentModel1Id
					LEFT JOIN  {segmentModel} S2 on S2.ID =  A.SegmentModel2Id
					LEFT JOIN  {segmentModel} S3 on S3.ID =  A.SegmentModel3Id
					LEFT JOIN  {segmentModel} S4 on S4.ID =  A.SegmentModel4Id
					LEFT JOIN  {segmentModel} S5 on S5.ID =  A.SegmentModel5Id");

            // The seventh segment is joined only when a description is supplied, and it is then
            // matched on its exact Description, not a guid.
            if (!string.IsNullOrWhiteSpace(mscDescription))
            {
                sql.AppendLine($@"LEFT JOIN  {segmentModel} S6 on S6.ID =  A.SegmentModel6Id");
            }

            sql.AppendLine(@"WHERE  S0.NodeGuid = @S0Guid
				AND S1.NodeGuid = @S1Guid
				AND S2.NodeGuid = @S2Guid
				AND S3.NodeGuid = @S3Guid
				AND S4.NodeGuid = @S4Guid
				AND S5.NodeGuid = @S5Guid");

            if (!string.IsNullOrWhiteSpace(mscDescription))
            {
                sql.AppendLine(@"AND S6.Description = @S6Description");
            }


            // The description parameter is always added, even when the SQL has no S6 condition
            // that uses it.
            var parameters = new Dictionary<string, object>
            {
                { "@S0Guid", projectGuid },
                { "@S1Guid", itemGuid },
                { "@S2Guid", fundGuid },
                { "@S3Guid", functionGuid },
                { "@S4Guid", regionalGuid },
                { "@S5Guid", costingGuid },
                { "@S6Description", mscDescription }
            };

            var loadResult = Core.Database.FillTable(sql.ToString(), parameters);

			// Exactly one row must match. Two rows throw the "multiple accounts" error and zero
			// rows throw the "no accounts" error, so a caller never gets a partly filled model.
			if (loadResult.Rows.Count > 1)
			{
				throw new ValidationException("Multiple accounts found that answer the parameters. Please specify a unique combination of segments or contact an administrator.");
			}
			else if (loadResult.Rows.Count == 0)
			{
				throw new ValidationException("No accounts have been found that answer the supplied parameters");
			}

			// The extension is filled from the single matched row, with the true flag passed to
			// LoadFromDataRow.
			account.LoadFromDataRow(loadResult.Rows[0], true);
			return account;
		}

		#endregion
	}
}
