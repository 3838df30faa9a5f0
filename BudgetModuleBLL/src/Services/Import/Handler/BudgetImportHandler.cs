/*
 * Moves a budget spreadsheet, held in a DataTable, through a staging import table and into the
 * budget tables. Validate checks the year and budget type from the general information row, and
 * checks each account row against the database. Import reshapes the table, bulk-inserts it, and
 * has ProcessImports give each staged row a status: New first, then Duplicate, AlreadyExists or
 * Processed. PushBatch later creates missing budget years, turns Processed rows into budget lines,
 * optionally overwrites existing lines, and marks rows Pushed. The batch id is what ties every
 * step to the same staged rows.
 */
using Lordenix;
using BudgetModule.BLL.Helpers.Database;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Models.Import;
using BudgetModule.BLL.Structs.Import;
using BudgetModuleModels.Models.Import;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BudgetModule.BLL.Services.Import.Handler
{
    using Constants = BudgetModule.BLL.Models.Import.Columns;
    public class BudgetImportHandler : IImportHandler
    {
        /// <summary>
        /// Gives every query its database access, and is passed to some model constructors before
        /// their TableName is read.
        /// </summary>
        private readonly LordenixCore Core;

        public BudgetImportHandler(LordenixCore Core)
        {
            this.Core = Core;
        }

        /// <summary>
        /// Year and budget type are read before PrepareTable runs, because PrepareTable deletes the
        /// general information row along with the other leading rows. The returned
        /// SuccessfulImports is the number of rows left after that trimming, so it counts every
        /// staged row whatever status ProcessImports then gave it.
        /// </summary>
        public Structs.Import.ImportResult Import(DataTable table, long batchId)
        {
            var importRow = table.Rows[Constants.GENERAL_INFORMATION_ROW_BUDGETS];

            // A null cell becomes an empty string, and a DBNull cell also gives an empty string
            // through ToString, so both reach the later steps as "".
            var year = importRow[Constants.YEAR]?.ToString() ?? "";
            var budgetType = importRow[Constants.BUDGET_TYPE]?.ToString() ?? "";

            // Process table
            PrepareTable(table, batchId, year, budgetType);

            // Commit table
            DatabaseHelper.InsertDataTable(new BudgetImport().TableName, table, Core);

            // Process imports
            ProcessImports(batchId);

            // Set import as completed
            return new Structs.Import.ImportResult
            {
                SuccessfulImports = table.Rows.Count,
                Success = true
            };
        }

        /// <summary>
        /// Collects every problem instead of stopping at the first, so one run reports them all.
        /// Success is true only when the list is empty. General information errors are recorded
        /// against GENERAL_INFORMATION_ROW_BUDGETS, and row errors against the row's index in the
        /// table as uploaded.
        /// </summary>
        public Structs.Import.ValidationResult Validate(DataTable table, long batchId)
        {
            var messages = new List<ImportValidation>();

            // GENERAL INFORMATION ROW VALIDATION 
            var genInfoRow = table.Rows[Constants.GENERAL_INFORMATION_ROW_BUDGETS];
            var year = genInfoRow[Constants.YEAR]?.ToString() ?? "";
            var budgetType = genInfoRow[Constants.BUDGET_TYPE]?.ToString() ?? "";

            // Year not supplied
            if (year == "")
            {
                messages.Add(new ImportValidation(Constants.GENERAL_INFORMATION_ROW_BUDGETS, "Year missing"));
            }

            // Budget type not supplied
            if (budgetType == "")
            {
                messages.Add(new ImportValidation(Constants.GENERAL_INFORMATION_ROW_BUDGETS, "Budget type missing"));
            }

            // Year not found in the database
            var yearExists = Core.Database.RunScalar<long>(
                @"
SELECT COALESCE(
(SELECT idYear 
FROM _etblPeriodYear
WHERE cYearDescription = @year),
-1)",
                new Dictionary<string, object>()
                {
                    { "@year", year }
                });
            // COALESCE turns a missing year into -1, so any negative result means no match. An
            // empty year still runs this query, so it can add this message alongside "Year
            // missing".
            if (yearExists < 0)
            {
                messages.Add(new ImportValidation(Constants.GENERAL_INFORMATION_ROW_BUDGETS, "Year could not be found"));
            }

            // Budget type not found in the database
            var budgetTypeExists = Core.Database.RunScalar<long>(
                @"
SELECT COALESCE(
(SELECT ID 
FROM " + new BudgetType(Core).TableName + @"
WHERE name = @budgetType),
-1)",
                new Dictionary<string, object>()
                {
                    { "@budgetType", budgetType }
                });
            // Same -1 convention as the year lookup: a name with no BudgetType row yields -1 and
            // this message.
            if (budgetTypeExists < 0)
            {
                messages.Add(new ImportValidation(Constants.GENERAL_INFORMATION_ROW_BUDGETS, "Budget type could not be found"));
            }


            // ROW VALIDATION
            for (int i = Constants.START_ROW_BUDGETS; i < table.Rows.Count; i++)
            {
                // An exception from one row becomes a message for that row index, and validation
                // carries on with the next row, so one bad cell does not hide problems further
                // down.
                try
                {
                    var result = ValidateRow(table.Rows[i], i);
                    if (!result.Success)
                    {
                        // A failing ImportValidationResult carries a single message, so each row
                        // adds at most one entry here.
                        messages.Add(result.Data);
                    }
                }
                catch (Exception ex)
                {
                    messages.Add(new ImportValidation(i, ex.Message));
                }
            }

            // GenerateFile is set to true whatever the outcome, including when validation
            // succeeds.
            return new Structs.Import.ValidationResult
            {
                Success = !messages.Any(),
                Results = messages,
                GenerateFile = true
            };
        }

        /// <summary>
        /// Only the account name is checked: a row passes when AccountExtensionAllVersions has a
        /// row with exactly that name, using the same -1 fallback. Returns a failing result that
        /// carries the row index i, or an empty result that counts as success.
        /// </summary>
        private ImportValidationResult ValidateRow(DataRow row, int i)
        {
            // Check account
            string accountName = row[Constants.ACCOUNT_NAME]?.ToString();
            var accountNameExists = Core.Database.RunScalar<long>(
                @"
SELECT COALESCE(
(SELECT ID 
FROM " + new AccountExtensionAllVersions().TableName + @"
WHERE NAME = @name),
-1)",
                new Dictionary<string, object>()
                {
                    { "@name", accountName }
                });

            if (accountNameExists < 0)
            {
                return new ImportValidationResult(new ImportValidation(i, "Account could not be found"));
            }

            return new ImportValidationResult();
        }

        /// <summary>
        /// Reshapes the uploaded table in place so its columns line up with the staging table that
        /// DatabaseHelper.InsertDataTable writes into. Import reads everything it needs from the
        /// leading rows before calling this.
        /// </summary>
        private void PrepareTable(DataTable table, long batchId, string year, string budgetType)
        {
            #region Change datatable column names to match database

            // The renames run first, while the table still has its uploaded layout; dropping
            // column 0 afterwards would shift any positional Constants lookup by one.
            table.Columns[Constants.ACCOUNT_NAME].ColumnName = "AccountName";
            table.Columns[Constants.JAN_AMOUNT].ColumnName = "JanAmount";
            table.Columns[Constants.FEB_AMOUNT].ColumnName = "FebAmount";
            table.Columns[Constants.MAR_AMOUNT].ColumnName = "MarAmount";
            table.Columns[Constants.APR_AMOUNT].ColumnName = "AprAmount";
            table.Columns[Constants.MAY_AMOUNT].ColumnName = "MayAmount";
            table.Columns[Constants.JUN_AMOUNT].ColumnName = "JunAmount";
            table.Columns[Constants.JUL_AMOUNT].ColumnName = "JulAmount";
            table.Columns[Constants.AUG_AMOUNT].ColumnName = "AugAmount";
            table.Columns[Constants.SEP_AMOUNT].ColumnName = "SepAmount";
            table.Columns[Constants.OCT_AMOUNT].ColumnName = "OctAmount";
            table.Columns[Constants.NOV_AMOUNT].ColumnName = "NovAmount";
            table.Columns[Constants.DEC_AMOUNT].ColumnName = "DecAmount";
            #endregion

            #region Remove unneeded columns

            // Remove the import template reference column
            table.Columns.RemoveAt(0);
            #endregion

            #region Remove unneeded rows

            // Remove rows before actual imports
            for (int i = 0; i < Constants.START_ROW_BUDGETS; i++)
            {
                // Each pass removes whatever is currently row 0, so START_ROW_BUDGETS passes
                // remove exactly the rows before the first budget row. For example, with a value
                // of 3, original rows 0, 1 and 2 are removed and row 3 becomes row 0.
                table.Rows.RemoveAt(0);
            }
            #endregion

            // Add extra columns
            table.Columns.Add("ImportBatchId", typeof(long));
            // Year and BudgetType are copied onto every row because the duplicate, pre-existing
            // and push queries all match on them per staged row.
            table.Columns.Add("Year", typeof(string));
            table.Columns.Add("BudgetType", typeof(string));
            table.Columns.Add("CreationDate", typeof(DateTime));
            table.Columns.Add("CreatedOnDate", typeof(DateTimeOffset));
            table.Columns.Add("LastUpdateDate", typeof(DateTime));
            table.Columns.Add("LastModificationDate", typeof(DateTimeOffset));
            table.Columns.Add("Status", typeof(BudgetModule.BLL.Enums.ImportStatus));

            // Fill extra columns with data
            foreach (DataRow row in table.Rows)
            {
                row["ImportBatchId"] = batchId;
                row["Year"] = year;
                row["BudgetType"] = budgetType;
                // The plain DateTime columns receive local time, while the DateTimeOffset columns
                // receive UTC.
                row["CreationDate"] = DateTime.Now;
                row["CreatedOnDate"] = DateTimeOffset.UtcNow;
                row["LastUpdateDate"] = DateTime.Now;
                row["LastModificationDate"] = DateTimeOffset.UtcNow;
                // New is the status that ProcessImports starts from; none of its three updates
                // touches rows that are not in this batch.
                row["Status"] = BudgetModule.BLL.Enums.ImportStatus.New;
            }
        }

        // Process the rows for commiting the import
        private void ProcessImports(long batchId)
        {
            // The three updates must run in this order. Duplicates are marked first, so the
            // pre-existing check, which only looks at rows still New, skips them. The last step
            // then promotes only what is still New to Processed. Duplicates are grouped within a
            // batch: if account A, year Y and type T appear twice in batch 7, both rows become
            // Duplicate and neither is pushed. A row becomes AlreadyExists when a budget line
            // exists for its account in the budget year matching its year, type and goals.
            var importRows = new BudgetImport(Core).TableName;
            // Check for duplicates
            Core.Database.Run(@"
UPDATE bi
	SET Status = @duplicateStatus
	FROM " + importRows + @" bi
	LEFT JOIN (
		SELECT 
			AccountName, 
			Year, 
			BudgetType, 
			ImportBatchId, 
			COUNT(*) as Count  
		FROM " + importRows + @" bi
		GROUP BY AccountName, Year, BudgetType, ImportBatchId
		HAVING COUNT(*) > 1
	) Dups ON
	Dups.AccountName = bi.AccountName AND
	Dups.Year = bi.Year AND
	Dups.BudgetType = bi.BudgetType AND
	Dups.ImportBatchId = bi.ImportBatchId
WHERE bi.ImportBatchId = @batchId
AND Dups.AccountName IS NOT NULL",
                new Dictionary<string, object>()
                {
                    { "@batchId", batchId},
                    { "@duplicateStatus", (int)BudgetModule.BLL.Enums.ImportStatus.Duplicate}
                });

            // Check for pre-existing
            Core.Database.Run(@"
UPDATE bi
	SET Status = @alreadyExistsStatus
	FROM " + importRows + @" bi
	LEFT JOIN _etblPeriodYear y 
		ON bi.Year = y.cYearDescription
	LEFT JOIN _as_DORDERA_BudgetType bt 
		ON bi.BudgetType = bt.Name
	LEFT JOIN _as_DORDERA_AccountExtension ae
		ON bi.AccountName = ae.Name
	LEFT JOIN _as_DORDERA_Sdbip sdbip
		ON ae.SdbipId = sdbip.ID
	LEFT JOIN _as_DORDERA_SdbipGoals goals
		ON goals.YearId = y.idYear
		AND goals.SdbipId = sdbip.ID
	LEFT JOIN _as_DORDERA_BudgetYear buy
		ON buy.BudgetTypeId = bt.ID 
		AND buy.YearId = y.idYear
		AND buy.SdbipGoalsId = goals.id
	LEFT JOIN _as_DORDERA_BudgetLine bl
		ON bl.BudgetYearId = buy.ID
		AND bl.AccountExtensionId = ae.ID
	WHERE bi.ImportBatchId = @batchId
	AND bi.Status = @newStatus
	AND bl.ID IS NOT NULL",
                new Dictionary<string, object>()
                {
                    { "@batchId", batchId },
                    { "@alreadyExistsStatus", (int)BudgetModule.BLL.Enums.ImportStatus.AlreadyExists },
                    { "@newStatus", (int)BudgetModule.BLL.Enums.ImportStatus.New },
                });


            // Set all other imports to processed
            Core.Database.Run(@"
UPDATE " + importRows + @"
SET Status = @processedStatus
WHERE Status = @newStatus
AND ImportBatchId = @batchId;",
                new Dictionary<string, object>()
                {
                    { "@batchId", batchId },
                    { "@processedStatus", (int)BudgetModule.BLL.Enums.ImportStatus.Processed },
                    { "@newStatus", (int)BudgetModule.BLL.Enums.ImportStatus.New },
                });
        }

        // Push the rows from the import into the actual module tables
        public int PushBatch(long batchId, bool overwrite)
        {
            // BudgetYear rows are inserted before budget lines so that the line insert's join to
            // BudgetYear finds an ID. The BudgetYear insert covers every row of the batch whatever
            // its status, and DISTINCT keeps one new row per header, goals, type and year
            // combination. Budget lines come only from Processed rows, with FullYearAmount as the
            // sum of the twelve months; for example, 100 in every month gives 1200.
            var importRows = new BudgetImport(Core).TableName;
            // Insert new budget Headers if they do not exist
            Core.Database.Run(@"
INSERT INTO " + new BudgetYear(Core).TableName + @"
    ([CreationDate]
    ,[LastUpdateDate]
    ,[BudgetHeaderId]
    ,[SdbipGoalsId]
    ,[BudgetTypeId]
    ,[YearId]
    ,[IsActiveBudget]
    ,[WorkflowStatus]
    ,[WorkflowId]
    ,[CreatedOnDate]
    ,[LastModificationDate])
SELECT DISTINCT
    GETDATE()
    ,GETDATE()
	,header.ID  
	,goals.ID 
	,bt.ID
	,y.idYear
    ,0
    ,1
    ,0
    ,GETDATE()
    ,GETDATE()
FROM " + new BudgetImport().TableName + @" bi
LEFT JOIN _etblPeriodYear y 
	ON bi.Year = y.cYearDescription
LEFT JOIN " + new BudgetType().TableName + @" bt 
	ON bi.BudgetType = bt.Name
LEFT JOIN " + new AccountExtension().TableName + @" ae
	ON bi.AccountName = ae.Name
LEFT JOIN " + new Sdbip().TableName + @" sdbip
	ON ae.SdbipId = sdbip.ID
LEFT JOIN " + new BudgetHeader().TableName + @" header
	ON header.SdbipId = sdbip.ID
LEFT JOIN " + new SdbipGoals().TableName + @" goals
	ON goals.YearId = y.idYear
	AND goals.SdbipId = sdbip.ID
LEFT JOIN " + new BudgetYear().TableName + @" buy
	ON buy.SdbipGoalsId = goals.ID
	AND buy.BudgetTypeId = bt.ID
	AND buy.YearId = y.idYear
	AND buy.BudgetHeaderId = header.ID
WHERE bi.ImportBatchId = @batchId
AND buy.ID IS NULL",
                new Dictionary<string, object>()
                {
                    { "@batchId", batchId}
                });

            // Insert into budget lines
            Core.Database.Run(@"
INSERT INTO _as_DORDERA_BudgetLine
    ([CreationDate]
    ,[LastUpdateDate]
    ,[BudgetYearId]
    ,[AccountExtensionId]
    ,[NoBudget]
    ,[AmountMatch]
    ,[FullYearAmount]
    ,[JanAmount]
    ,[FebAmount]
    ,[MarAmount]
    ,[AprAmount]
    ,[MayAmount]
    ,[JunAmount]
    ,[JulAmount]
    ,[AugAmount]
    ,[SepAmount]
    ,[OctAmount]
    ,[NovAmount]
    ,[DecAmount]
    ,[AccountName]
    ,[CreatedOnDate]
    ,[LastModificationDate])
SELECT
    GETDATE()
    ,GETDATE()
    ,buy.ID
    ,ae.ID
    ,1
    ,1

	 -- ADDITION
    ,(bi.JanAmount+
	bi.FebAmount+
	bi.MarAmount+
	bi.AprAmount+
	bi.MayAmount+
	bi.JunAmount+
	bi.JulAmount+
	bi.AugAmount+
	bi.SepAmount+
	bi.OctAmount+
	bi.NovAmount+
	bi.DecAmount)
	-- ADDITION

    ,bi.JanAmount
    ,bi.FebAmount
    ,bi.MarAmount
    ,bi.AprAmount
    ,bi.MayAmount
    ,bi.JunAmount
    ,bi.JulAmount
    ,bi.AugAmount
    ,bi.SepAmount
    ,bi.OctAmount
    ,bi.NovAmount
    ,bi.DecAmount
    ,ae.Name
    ,GETDATE()
    ,GETDATE()
FROM _as_DORDERA_BudgetImport bi
LEFT JOIN _etblPeriodYear y 
	ON bi.Year = y.cYearDescription
LEFT JOIN _as_DORDERA_BudgetType bt 
	ON bi.BudgetType = bt.Name
LEFT JOIN _as_DORDERA_AccountExtension ae
	ON bi.AccountName = ae.Name
LEFT JOIN _as_DORDERA_Sdbip sdbip
	ON ae.SdbipId = sdbip.ID
LEFT JOIN _as_DORDERA_SdbipGoals goals
	ON goals.YearId = y.idYear
	AND goals.SdbipId = sdbip.ID
LEFT JOIN _as_DORDERA_BudgetYear buy
	ON buy.BudgetTypeId = bt.ID 
	AND buy.YearId = y.idYear
	AND buy.SdbipGoalsId = goals.id
WHERE bi.ImportBatchId = @batchId
AND bi.Status = @processedStatus",
                new Dictionary<string, object>()
                {
                    { "@batchId", batchId },
                    { "@processedStatus", (int)BudgetModule.BLL.Enums.ImportStatus.Processed }
                });

            // Update lines that already have a budget year lines
            if (overwrite)
            {
                // Runs only when overwrite is true. Each AlreadyExists row replaces the monthly
                // amounts and full-year total of the existing line matched by budget type, account
                // name and year, and is then marked Pushed. Without overwrite those rows keep
                // AlreadyExists and are left out of the returned count.
                Core.Database.Run($@"
UPDATE bl
	SET 
    FullYearAmount = 
	bi.JanAmount
	+ bi.FebAmount
	+ bi.MarAmount
	+ bi.AprAmount
	+ bi.MayAmount
	+ bi.JunAmount
	+ bi.JulAmount
	+ bi.AugAmount
	+ bi.SepAmount
	+ bi.OctAmount
	+ bi.NovAmount
	+ bi.DecAmount
    ,JanAmount = bi.JanAmount
    ,FebAmount = bi.FebAmount
    ,MarAmount = bi.MarAmount
    ,AprAmount = bi.AprAmount
    ,MayAmount = bi.MayAmount
    ,JunAmount = bi.JunAmount
    ,JulAmount = bi.JulAmount
    ,AugAmount = bi.AugAmount
    ,SepAmount = bi.SepAmount
    ,OctAmount = bi.OctAmount
    ,NovAmount = bi.NovAmount
    ,DecAmount = bi.DecAmount
FROM {new BudgetLine().TableName} bl
INNER JOIN {new BudgetYear().TableName} buy
	ON bl.BudgetYearId = buy.ID
INNER JOIN {new BudgetType().TableName} bt
	ON buy.BudgetTypeId = bt.ID
INNER JOIN {new SdbipGoals().TableName} g
	ON buy.SdbipGoalsId = g.ID
INNER JOIN {new AccountExtension().TableName} ae
	ON bl.AccountExtensionId = ae.ID
INNER JOIN _etblPeriodYear y 
	ON buy.YearId = y.idYear
INNER JOIN {new BudgetImport().TableName} bi
	ON bi.BudgetType = bt.Name
	AND bi.AccountName = ae.Name
	AND bi.Year = y.cYearDescription
WHERE bi.ImportBatchId = @batchId
AND bi.Status = @alreadyExistsStatus",
                        new Dictionary<string, object>()
                        {
                            { "@batchId", batchId },
                            { "@alreadyExistsStatus", (int)BudgetModule.BLL.Enums.ImportStatus.AlreadyExists }
                        });

                // Set overwritten imports to pushed
                Core.Database.Run(@"
UPDATE " + importRows + @"
SET Status = @pushedStatus
WHERE Status = @alreadyExistsStatus
AND ImportBatchId = @batchId;",
                new Dictionary<string, object>()
                {
                    { "@batchId", batchId },
                    { "@alreadyExistsStatus", (int)BudgetModule.BLL.Enums.ImportStatus.AlreadyExists },
                    { "@pushedStatus", (int)BudgetModule.BLL.Enums.ImportStatus.Pushed }
                });
            }

            // Set processed imports to pushed
            Core.Database.Run(@"
UPDATE " + importRows + @"
SET Status = @pushedStatus
WHERE Status = @processedStatus
AND ImportBatchId = @batchId;",
                new Dictionary<string, object>()
                {
                    { "@batchId", batchId },
                    { "@processedStatus", (int)BudgetModule.BLL.Enums.ImportStatus.Processed },
                    { "@pushedStatus", (int)BudgetModule.BLL.Enums.ImportStatus.Pushed }
                });

            // Counts every Pushed row in the batch, which includes rows pushed by an earlier call
            // for the same batch.
            var importedCount = Core.Database.RunScalar<int>(@"
SELECT COUNT(*)
FROM " + importRows + @"
WHERE Status = @pushedStatus
AND ImportBatchId = @batchId;",
                   new Dictionary<string, object>()
                   {
                        { "@batchId", batchId },
                        { "@pushedStatus", (int)BudgetModule.BLL.Enums.ImportStatus.Pushed }
                   });
            return importedCount;
        }


        /// <summary>
        /// True when at least one staged row of the batch currently holds AlreadyExists, which is
        /// the case PushBatch's overwrite flag decides.
        /// </summary>
        public bool HasAlreadyExist(long batchId)
        {
            return Core.Database.RunScalar<int>(@"
SELECT COALESCE(
	(SELECT COUNT(*) 
	FROM " + new BudgetImport().TableName + @" 
	WHERE ImportBatchId = @batchId 
	AND Status = @alreadyExistsStatus), 
	0
)",
                   new Dictionary<string, object>()
                   {
                        { "@batchId", batchId },
                        { "@alreadyExistsStatus", (int)BudgetModule.BLL.Enums.ImportStatus.AlreadyExists }
                   }) > 0;
        }

        /// <summary>
        /// Recomputes the AlreadyExists flags for a batch. Current AlreadyExists rows are first
        /// reset to Processed, and then any row whose status is not Duplicate is flagged again when
        /// a matching budget line exists. Unlike ProcessImports, this check accepts any status
        /// other than Duplicate, so Processed rows that now match an existing line become
        /// AlreadyExists.
        /// </summary>
        public void UpdateStatusses(long batchId)
        {
            var importRows = new BudgetImport(Core).TableName;
            // First set the overwrite rows to processed again
            Core.Database.Run(@"
UPDATE " + importRows + @"
SET Status = @processedStatus
WHERE Status = @alreadyExsitsStatus
AND ImportBatchId = @batchId;",
                new Dictionary<string, object>()
                {
                    { "@batchId", batchId },
                    { "@processedStatus", (int)BudgetModule.BLL.Enums.ImportStatus.Processed },
                    { "@alreadyExsitsStatus", (int)BudgetModule.BLL.Enums.ImportStatus.AlreadyExists }
                });

            // Check for pre-existing
            Core.Database.Run(@"
UPDATE bi
	SET Status = @alreadyExistsStatus
	FROM " + importRows + @" bi
	LEFT JOIN _etblPeriodYear y 
		ON bi.Year = y.cYearDescription
	LEFT JOIN _as_DORDERA_BudgetType bt 
		ON bi.BudgetType = bt.Name
	LEFT JOIN _as_DORDERA_AccountExtension ae
		ON bi.AccountName = ae.Name
	LEFT JOIN _as_DORDERA_Sdbip sdbip
		ON ae.SdbipId = sdbip.ID
	LEFT JOIN _as_DORDERA_SdbipGoals goals
		ON goals.YearId = y.idYear
		AND goals.SdbipId = sdbip.ID
	LEFT JOIN _as_DORDERA_BudgetYear buy
		ON buy.BudgetTypeId = bt.ID 
		AND buy.YearId = y.idYear
		AND buy.SdbipGoalsId = goals.id
	LEFT JOIN _as_DORDERA_BudgetLine bl
		ON bl.BudgetYearId = buy.ID
		AND bl.AccountExtensionId = ae.ID
	WHERE bi.ImportBatchId = @batchId
	AND bi.Status <> @duplicateStatus
	AND bl.ID IS NOT NULL",
                new Dictionary<string, object>()
                {
                    { "@batchId", batchId },
                    { "@alreadyExistsStatus", (int)BudgetModule.BLL.Enums.ImportStatus.AlreadyExists },
                    { "@duplicateStatus", (int)BudgetModule.BLL.Enums.ImportStatus.Duplicate },
                });
        }
    }
}
