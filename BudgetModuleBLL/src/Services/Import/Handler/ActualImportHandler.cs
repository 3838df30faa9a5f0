/*
 * Loads actual account balances from an uploaded DataTable into a staging table, gives each staged
 * row a status, and copies rows into the account balance table. Validate checks the raw table:
 * account, linked account, period, non-negative amounts, and a zero net per period. Import then
 * strips the header rows and leading column, bulk inserts the rest as New, and ProcessImports
 * moves each New row to Duplicate, AlreadyExists or Processed. PushBatch acts only on those
 * statuses, so it must run after Import for the same batch. HasAlreadyExist and UpdateStatusses
 * re-mark AlreadyExists between the two calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Models.Import;
using BudgetModule.BLL.Services.Import;
using BudgetModule.BLL.Helpers.Database;
using BudgetModule.BLL.Structs.Import;
using BudgetModule.BLL.Structs;
using Lordenix;
using BudgetModuleModels.Models.Import;

namespace BudgetModule.BLL.Services.Import.Handler
{
	/// <summary>
	/// Every query takes the batch id, so rows from different uploads in the shared staging table
	/// are kept apart.
	/// </summary>
	public class ActualImportHandler : IImportHandler
	{
		private readonly LordenixCore Core;
		private readonly PeriodHelper periodHelper;

		public ActualImportHandler(LordenixCore Core)
		{
			this.Core = Core;
			// The period helper shares the same core and is used only by ValidateRow to turn a
			// year and month into a period id.
			this.periodHelper = new PeriodHelper(Core);
		}

		/// <summary>
		/// SuccessfulImports counts every inserted row, whatever status ProcessImports later gives
		/// it.
		/// </summary>
		public BudgetModule.BLL.Structs.Import.ImportResult Import(DataTable table, long batchId)
		{
			PrepareTable(table, batchId);

			// Has to follow PrepareTable, because the bulk insert needs the renamed and added
			// columns to match the staging table.
			DatabaseHelper.InsertDataTable(new ActualImport().TableName, table, this.Core);

			ProcessImports(batchId);

			return new BudgetModule.BLL.Structs.Import.ImportResult()
			{
				SuccessfulImports = table.Rows.Count,
				Success = true
			};
		}

		public int PushBatch(long batchId, bool overwrite)
		{
			// Adds one balance row per account and month from Processed rows that have no balance
			// yet; for example a row with credit 200 and a row with debit 50 for the same account
			// and month become one row with credit 200 and debit 50. Project and branch are set to
			// 0.
			this.Core.Database.Run(@"
INSERT INTO _etblAccBlnc (
	iAccBlncAccountID, 
	iAccBlncPeriodID, 
	fActualCredit, 
	fActualDebit, 
	iAccBlncProjectID, 
	iAccBlncTxBranchID, 
	iAccBlncAccountType
) SELECT 
	ae.AccountId, 
	p.idPeriod, 
	im.Credit, 
	im.Debit, 
	0, 
	0, 
	ae.AccountType  
FROM (SELECT ImportBatchId, Year, Month, Status, AccountName, SUM(Debit) as Debit, SUM(Credit) as Credit
	FROM _as_DORDERA_ActualImport
	GROUP BY ImportBatchId, Year, Month, Status, AccountName) im
LEFT JOIN _as_DORDERA_AccountExtension ae
	ON ae.Name = im.AccountName
LEFT JOIN _etblPeriod p
	ON MONTH(p.dPeriodDate) = im.Month
	AND YEAR(p.dPeriodDate) = im.Year
LEFT JOIN _etblAccBlnc blc
	ON blc.iAccBlncAccountID = ae.AccountId
	AND blc.iAccBlncPeriodID = p.idPeriod
WHERE im.ImportBatchId = @importBatchId
AND im.Status = @processedStatus
AND blc.idAccBlnc IS NULL", new Dictionary<string, object> {
	{ "@importBatchId", batchId },
	{ "@processedStatus", (int)ImportStatus.Processed }
});

			// With overwrite, rows marked AlreadyExists replace the credit and debit of the
			// existing balance with the grouped sums; the inner joins skip rows whose account or
			// period can't be matched.
			if (overwrite)
			{
				this.Core.Database.Run(@"
UPDATE blc
SET fActualCredit = im.Credit, 
fActualDebit = im.Debit
FROM (SELECT ImportBatchId, Year, Month, Status, AccountName, SUM(Debit) as Debit, SUM(Credit) as Credit
FROM _as_DORDERA_ActualImport im
GROUP BY ImportBatchId, Year, Month, Status, AccountName) im
INNER JOIN _as_DORDERA_AccountExtension ae
	ON ae.Name = im.AccountName
INNER JOIN _etblPeriod p
	ON MONTH(p.dPeriodDate) = im.Month
	AND YEAR(p.dPeriodDate) = im.Year
INNER JOIN _etblAccBlnc blc
	ON blc.iAccBlncAccountID = ae.AccountId
	AND blc.iAccBlncPeriodID = p.idPeriod
WHERE im.ImportBatchId = @importBatchId
AND im.Status = @alreadyExistsStatus", new Dictionary<string, object> {
	{ "@importBatchId", batchId },
	{ "@alreadyExistsStatus", (int)ImportStatus.AlreadyExists }
});
			}

			// Without overwrite, AlreadyExists rows are not marked Pushed, so they keep their
			// status and are left out of the returned count.
			string extraExistsStatus = "";
			if (overwrite)
				extraExistsStatus = "AND ( Status = @processedStatus OR Status = @alreadyExistsStatus )";
			else
				extraExistsStatus = "AND Status = @processedStatus";

			var setPushStatusQuery = @"
UPDATE " + new ActualImport(Core).TableName + @"
SET Status = @pushedStatus
WHERE ImportBatchId = @batchId " + extraExistsStatus +
";";

			this.Core.Database.Run(
				setPushStatusQuery,
				new Dictionary<string, object> {
				{ "@batchId", batchId },
				{ "@processedStatus", (int)ImportStatus.Processed },
				{ "@alreadyExistsStatus", (int)ImportStatus.AlreadyExists },
				{ "@pushedStatus", (int)ImportStatus.Pushed }
			});

			// The count covers every Pushed row in the batch, so rows pushed in an earlier call
			// are counted again.
			return Core.Database.RunScalar<int>(@"
SELECT COUNT(*)
FROM " + new ActualImport(Core).TableName + @"
WHERE ImportBatchId = @importBatchId
AND Status = @pushedStatus",
				new Dictionary<string, object> {
				{ "@importBatchId", batchId },
				{ "@pushedStatus", (int)ImportStatus.Pushed }
				}
			);
		}

		/// <summary>
		/// The three updates must run in this order: Duplicate, then AlreadyExists for rows still
		/// New, then Processed for whatever is left New.
		/// </summary>
		private void ProcessImports(long batchId)
		{
			// If a batch has more than one row with a positive credit, or more than one with a
			// positive debit, for the same account, year and month, every row with that key is
			// marked Duplicate. For example, credits 10 and 20 plus a debit of 5 all become
			// Duplicate.
			Core.Database.Run(@"
UPDATE im
SET Status = @duplicateStatus
FROM " + new ActualImport(Core).TableName + @" im
LEFT JOIN (
	SELECT AccountName, [Year], [Month], ImportBatchId
	FROM " + new ActualImport(Core).TableName + @"
	WHERE Credit > 0
	AND ImportBatchId = @importBatchId
	GROUP BY AccountName, [Year], [Month], ImportBatchId
	HAVING COUNT(*) > 1
) DupsCredit ON 
	im.AccountName = DupsCredit.AccountName
	AND im.[Year] = DupsCredit.[Year]
	AND im.[Month] = DupsCredit.[Month]
	AND im .ImportBatchId = DupsCredit.ImportBatchId
LEFT JOIN (
	SELECT AccountName, [Year], [Month], ImportBatchId
	FROM " + new ActualImport(Core).TableName + @"
	WHERE Debit > 0
	AND ImportBatchId = @importBatchId
	GROUP BY AccountName, [Year], [Month], ImportBatchId
	HAVING COUNT(*) > 1
) DupsDebit ON
	im.AccountName = DupsDebit.AccountName
	AND im.[Year] = DupsDebit.[Year]
	AND im.[Month] = DupsDebit.[Month]
	AND im .ImportBatchId = DupsDebit.ImportBatchId
WHERE im.ImportBatchId = @importBatchId
AND (
	DupsCredit.AccountName IS NOT NULL OR
	DupsDebit.AccountName IS NOT NULL
)", new Dictionary<string, object> {
	{ "@importBatchId", batchId },
	{ "@duplicateStatus", (int)ImportStatus.Duplicate }
});

			// This runs after the duplicate marking and only touches New rows, so a duplicate row
			// whose account and period already has a balance stays Duplicate.
			Core.Database.Run(@"
UPDATE im
SET Status = @alreadyExistsStatus
FROM " + new ActualImport(Core).TableName + @" im
LEFT JOIN " + new AccountExtension(Core).TableName + @" ae
	ON ae.Name = im.AccountName
LEFT JOIN _etblPeriod p
	ON MONTH(p.dPeriodDate) = im.[Month]
	AND YEAR(p.dPeriodDate) = im.[Year]
LEFT JOIN _etblAccBlnc blc
	ON blc.iAccBlncAccountID = ae.AccountId
	AND blc.iAccBlncPeriodID = p.idPeriod
WHERE im.ImportBatchId = @importBatchId
AND im.Status = @newStatus
AND blc.idAccBlnc IS NOT NULL", new Dictionary<string, object> {
	{ "@importBatchId", batchId },
	{ "@newStatus", (int)ImportStatus.New },
	{ "@alreadyExistsStatus", (int)ImportStatus.AlreadyExists }
});

			// Rows that reach this step as New have no duplicate and no existing balance.
			Core.Database.Run(@"
UPDATE " + new ActualImport(Core).TableName + @"
SET Status = @processedStatus
WHERE Status = @newStatus
AND ImportBatchId = @batchId;",
				new Dictionary<string, object>
				{
					{ "@batchId", batchId },
					{ "@processedStatus", (int)ImportStatus.Processed },
					{ "@newStatus", (int)ImportStatus.New }
				});
		}

		/// <summary>
		/// The loop starts at START_ROW_ACTUALS, which skips the header rows, and reports errors by
		/// raw table row index. An exception in one row is recorded as that row's message and the
		/// loop goes on.
		/// </summary>
		public ValidationResult Validate(DataTable table, long batchId)
		{
			List<ImportValidation> result = new List<ImportValidation>();
			List<AccountBalance> balances = new List<AccountBalance>();
			for (int i = Columns.START_ROW_ACTUALS; i < table.Rows.Count; i++)
			{
				try
				{
					var balance = ValidateRow(table.Rows[i], i, result);
					// Each failure path in ValidateRow returns AccountBalance(0, 0), so rows that
					// fail are left out of the period sum check.
					if (balance.AccountId != 0)
						balances.Add(balance);
				}
				catch (Exception e) {
					result.Add(new ImportValidation(i, e.Message));
				}
			}

			var balanceResult = VerifyBalances(balances);
			if (!balanceResult.Success)
			{
				result.Add(balanceResult.Data);
			}

			// Success is true only when no row and no period produced a message.
			return new ValidationResult
			{
				Success = !result.Any(),
				Results = result,
				GenerateFile = true
			};
		}

		/// <summary>
		/// Nets credit minus debit per distinct period and stops at the first period that is not
		/// zero. For example, credits of 300 and debits of 250 leave 50, which fails with row index
		/// 0. An empty list succeeds.
		/// </summary>
		private ImportValidationResult VerifyBalances(List<AccountBalance> balances)
		{
			foreach (long periodId in balances.Select(balance => balance.PeriodId).Distinct())
			{
				decimal sum = 0;
				foreach (var balance in balances.Where(balance => balance.PeriodId == periodId))
				{
					sum += balance.Credit;
					sum -= balance.Debit;
				}

				if (sum != 0)
					return new ImportValidationResult(new ImportValidation(0, "Sum for period does not equal 0"));
			}


			return new ImportValidationResult();
		}

		/// <summary>
		/// The two lookups each return -1 when no extension row has the name. Checks run in order
		/// and the first one that fails adds its message and ends the row. The balance returned
		/// holds the extension ID, not the linked AccountId.
		/// </summary>
		private AccountBalance ValidateRow(DataRow row, int i, List<ImportValidation> result)
		{
			var accountId = row[Columns.ACCOUNT_NAME]?.ToString();
			long id = Core.Database.RunScalar<long>(@"
SELECT COALESCE(
(SELECT ID 
FROM " + new AccountExtension().TableName + @"
WHERE NAME = @name),
-1)",

				new Dictionary<string, object>
				{
					{ "@name", accountId }
				}
				);
			long acctId = Core.Database.RunScalar<long>(@"
SELECT COALESCE(
(SELECT AccountId 
FROM " + new AccountExtension().TableName + @"
WHERE NAME = @name),
-1)",

				new Dictionary<string, object>
				{
					{ "@name", accountId }
				}
				);
			if (id <= 0)
			{

				result.Add(new ImportValidation(i, "Account could not be found"));
				return new AccountBalance(0, 0);
			}
			if (acctId <= 0)
			{

				result.Add(new ImportValidation(i, "Account does not hvae a linked account"));
				return new AccountBalance(0, 0);
			}

			// If parsing fails, month and year are 0. A period id of 0 from the helper is treated
			// as not found.
			int

				.TryParse(row[Columns.ACTUAL_MONTH]?.ToString() ?? "0", out int month);
			int.TryParse(row[Columns.ACTUAL_YEAR]?.ToString() ?? "0", out int year);
			long periodId = periodHelper.GetPeriodId(year, month);
			if (periodId == 0)
			{
				result.Add(new ImportValidation(i, "Period could not be found"));
				return new AccountBalance(0, 0);
			}

			// Text that won't parse becomes 0 and passes, so only values that parse as negative
			// are rejected.
			decimal.TryParse(row[Columns.ACTUAL_CREDIT]?.ToString() ?? "0", out decimal credit);
			if (credit < 0)
			{
				result.Add(new ImportValidation(i, "Negative credit"));
				return new AccountBalance(0, 0);
			}

			decimal.TryParse(row[Columns.ACTUAL_DEBIT]?.ToString() ?? "0", out decimal debit);
			if (debit < 0)
			{
				result.Add(new ImportValidation(i, "Negative debit"));
				return new AccountBalance(0, 0);
			}
			return new AccountBalance(id, periodId, credit, debit);
		}

		/// <summary>
		/// Columns are renamed by their index before column 0 is removed, because the removal
		/// shifts every later index down by one.
		/// </summary>
		private void PrepareTable(DataTable table, long batchId)
		{
			ActualImport actualImport = new ActualImport();
			table.Columns[Columns.ACCOUNT_NAME].ColumnName = nameof(actualImport.AccountName);
			table.Columns[Columns.ACTUAL_YEAR].ColumnName = nameof(actualImport.Year);
			table.Columns[Columns.ACTUAL_MONTH].ColumnName = nameof(actualImport.Month);
			table.Columns[Columns.ACTUAL_DEBIT].ColumnName = nameof(actualImport.Debit);
			table.Columns[Columns.ACTUAL_CREDIT].ColumnName = nameof(actualImport.Credit);

			table.Columns.RemoveAt(0);
			// Removes as many leading rows as Validate skipped, so only data rows are inserted.
			for (int i = 0; i < Columns.START_ROW_ACTUALS; i++) table.Rows.RemoveAt(0);

			// Add new columns
			table.Columns.Add("ImportBatchId", typeof(long));
			table.Columns.Add("CreationDate", typeof(DateTime));
			table.Columns.Add("CreatedOnDate", typeof(DateTimeOffset));
			table.Columns.Add("LastUpdateDate", typeof(DateTime));
			table.Columns.Add("LastModificationDate", typeof(DateTimeOffset));
			table.Columns.Add("Status", typeof(ImportStatus));

			foreach (DataRow row in table.Rows)
			{
				row["ImportBatchId"] = batchId;
				row["CreationDate"] = DateTime.Now;
				row["CreatedOnDate"] = DateTimeOffset.UtcNow;
				row["LastUpdateDate"] = DateTime.Now;
				row["LastModificationDate"] = DateTimeOffset.UtcNow;
				// New is the status ProcessImports looks for, so every inserted row starts there.
				row["Status"] = ImportStatus.New;
			}
		}

		/// <summary>
		/// Re-marks Processed rows as AlreadyExists where the account and period already have a
		/// balance. It returns true if any row in the batch, whatever its status, matches an
		/// existing balance.
		/// </summary>
		public bool HasAlreadyExist(
 long batchId)
		{
			// Status = AlreadyExists for all rows that already exists
			Core.Database.Run(@"
UPDATE im
SET Status = @alreadyExistsStatus
FROM _as_DORDERA_ActualImport im
INNER JOIN _as_DORDERA_AccountExtension ae
	ON ae.Name = im.AccountName
INNER JOIN _etblPeriod p
	ON MONTH(p.dPeriodDate) = im.Month
	AND YEAR(p.dPeriodDate) = im.Year
INNER JOIN _etblAccBlnc blc
	ON blc.iAccBlncAccountID = ae.AccountId
	AND blc.iAccBlncPeriodID = p.idPeriod
WHERE im.ImportBatchId = @batchId
AND im.Status = @processedStatus", new Dictionary<string, object> {
	{ "@batchId", batchId },
	{ "@alreadyExistsStatus", (int)ImportStatus.AlreadyExists },
	{ "@processedStatus", (int)ImportStatus.Processed }
});

			return Core.Database.RunScalar<int>(
@"
SELECT COALESCE(
	(SELECT COUNT(blc.idAccBlnc) 
	from _as_DORDERA_ActualImport im
	INNER JOIN _as_DORDERA_AccountExtension ae
		ON ae.Name = im.AccountName
	INNER JOIN _etblPeriod p
		ON MONTH(p.dPeriodDate) = im.Month
		AND YEAR(p.dPeriodDate) = im.Year
	INNER JOIN _etblAccBlnc blc
		ON blc.iAccBlncAccountID = ae.AccountId
		AND blc.iAccBlncPeriodID = p.idPeriod
	WHERE im.ImportBatchId = @batchId),
	0
)",
 new Dictionary<string, object>
 {
				{ "@batchId", batchId }
 }) > 0;
		}

		/// <summary>
		/// First turns every AlreadyExists row back into Processed, then marks AlreadyExists any
		/// row in the batch with a matching balance, whatever its current status. A Duplicate row
		/// whose account and period now have a balance also becomes AlreadyExists.
		/// </summary>
		public void UpdateStatusses(long batchId)
		{
			Core.Database.Run(@"
UPDATE _as_DORDERA_ActualImport
SET Status = @processedStatus
WHERE Status = @alreadyExistsStatus
And ImportBatchId = @importBatchId", new Dictionary<string, object> {
	{ "@importBatchId", batchId },
	{ "@alreadyExistsStatus", (int)ImportStatus.AlreadyExists },
	{ "@processedStatus", (int)ImportStatus.Processed }
});

			Core.Database.Run(@"
UPDATE im
SET Status = @alreadyExistsStatus
FROM " + new ActualImport(Core).TableName + @" im
LEFT JOIN " + new AccountExtension(Core).TableName + @" ae
	ON ae.Name = im.AccountName
LEFT JOIN _etblPeriod p
	ON MONTH(p.dPeriodDate) = im.[Month]
	AND YEAR(p.dPeriodDate) = im.[Year]
LEFT JOIN _etblAccBlnc blc
	ON blc.iAccBlncAccountID = ae.AccountId
	AND blc.iAccBlncPeriodID = p.idPeriod
WHERE im.ImportBatchId = @importBatchId
AND blc.idAccBlnc IS NOT NULL", new Dictionary<string, object> {
	{ "@importBatchId", batchId },
	{ "@alreadyExistsStatus", (int)ImportStatus.AlreadyExists }
});
		}
	}
}
