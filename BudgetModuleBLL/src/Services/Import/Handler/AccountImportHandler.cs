/*
 * Imports a spreadsheet of budget accounts into a staging table, and checks and classifies the
 * imported rows. Validate checks each data row's segment GUIDs against the batch's SCOA table, and
 * checks its MSC description and SDBIP code. Import reads the SCOA version from the
 * general-information row and stores it in importScoaVersion. It then reshapes the table,
 * bulk-inserts it, and runs UpdateImports, which depends on that stored version to pick the SCOA
 * table. UpdateImports fills breakdown, account-type and SDBIP values and marks rows as duplicate,
 * already existing or processed. PushBatch and UpdateStatusses then work on the staged batch by
 * its ImportBatchId.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Lordenix;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Helpers.Database;
using BudgetModule.BLL.Models.Import;
using BudgetModule.BLL.Structs.Import;

namespace BudgetModule.BLL.Services.Import.Handler
{
    /// <summary>
    /// Account import handler; an instance carries per-import state in importScoaVersion, so Import
    /// must run before UpdateImports on the same instance.
    /// </summary>
    public class AccountImportHandler : IImportHandler
    {
        /// <summary>
        /// Gives database access; every query here uses its connection string or its Run, RunScalar
        /// and FillTable helpers.
        /// </summary>
        private readonly LordenixCore Core;
        /// <summary>
        /// Written by Import and read only by UpdateImports, which calls Import last, so the SCOA
        /// table lookup uses the version of the file just inserted.
        /// </summary>
        private int importScoaVersion;

        public AccountImportHandler(LordenixCore Core)
        {
            this.Core = Core;
        }


        /// <summary>
        /// Set import file and save it into the database
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public ImportResult Import(DataTable table, long batchId)
        {

            // Reads the SCOA version while the general-information row and original column layout
            // still exist; PrepareAccountsTable later deletes the leading rows and the first
            // column. A missing cell becomes "" before the version lookup.
            var scoaVersion = ScoaHelper.GetInternalVersionFromScoaString(table.Rows[Columns.GENERAL_INFORMATION_ROW_ACCOUNTS][Columns.SCOA_VERSION]?.ToString() ?? "");

            importScoaVersion = scoaVersion;

            // prepare the table
            PrepareAccountsTable(table, batchId, scoaVersion);
            
            // The bulk insert targets the table name declared by the import model, so the reshaped
            // DataTable's column names must match that table's columns.
            var importingTableName = (new AccountExtensionImport()).TableName;

            // Insert data in to SQL table
            DatabaseHelper.InsertDataTable(importingTableName, table, Core);

            // Runs only after the insert, because every UPDATE in it reads rows already staged for
            // this batch.
            UpdateImports(batchId);

            // The count is the number of rows after the header rows were removed, which is every
            // inserted row, whatever status UpdateImports later gives them.
            return new ImportResult()
            {
                SuccessfulImports = table.Rows.Count,
                Success = true,
            };
        }

        /// <summary>
        /// Runs a five-step SQL script in one command; the steps' order matters, since later status
        /// updates depend on values and statuses set by earlier ones.
        /// </summary>
        private void UpdateImports(long batchId)
        {
            // Resolves the SCOA table name from the version captured in Import; the name is
            // spliced into the SQL text, since table names can't be parameters.
            var scoaTableName = new ScoaDatabaseHelper(Core).GetScoaVersionByInternalVersion(importScoaVersion).ScoaTableName;
            // The first UPDATE has no batch filter, so it refreshes breakdown values on every
            // staged row, using this batch's SCOA table. Account type is looked up from the item
            // segment (SegmentModel1Guid). For example, a version 1 row whose SCOA entry has
            // SCOAFile 'ITEM AL' is matched as "ShortDesc2 [ShortDesc0 - ShortDesc1]"; other rows
            // use "ShortDesc1 [ShortDesc0]". Duplicate rows get 3 and existing rows get 5 before
            // rows still at 1 move to 2, so flagged rows are not promoted.
            var sql = $@"
-- =============================================
-- Set breakdown values
-- =============================================
UPDATE A	
	SET 
		Segment0Breakdown = s0.BreakDownAllowed,
		Segment1Breakdown = s1.BreakDownAllowed,
		segment2Breakdown = s2.BreakDownAllowed,
		Segment3Breakdown = s3.BreakDownAllowed,
		Segment4Breakdown = s4.BreakDownAllowed,
		Segment5Breakdown = s5.BreakDownAllowed 

	FROM _as_DORDERA_AccountExtensionImport A

		 LEFT JOIN [SCOA].[dbo].[{scoaTableName}] S0 on A.SegmentModel0Guid = s0.SCOAId
		 LEFT JOIN [SCOA].[dbo].[{scoaTableName}] S1 on A.SegmentModel1Guid = s1.SCOAId
		 LEFT JOIN [SCOA].[dbo].[{scoaTableName}] S2 on A.SegmentModel2Guid = s2.SCOAId
		 LEFT JOIN [SCOA].[dbo].[{scoaTableName}] S3 on A.SegmentModel3Guid = s3.SCOAId
		 LEFT JOIN [SCOA].[dbo].[{scoaTableName}] S4 on A.SegmentModel4Guid = s4.SCOAId
		 LEFT JOIN [SCOA].[dbo].[{scoaTableName}] S5 on A.SegmentModel5Guid = s5.SCOAId


-- =============================================
-- Add sdbip id and account type
-- =============================================
UPDATE i 
	SET AccountType = at.ID,
		SDBIPID = sdbip.ID
FROM _as_DORDERA_AccountExtensionImport i
LEFT JOIN [SCOA].[dbo].[{scoaTableName}] s ON SCOAId = i.SegmentModel1Guid
LEFT JOIN _as_DORDERA_FullAccountType at ON FullATName = (
		CASE 
			WHEN (i.SCOAVersion = 1 AND (s.SCOAFile = 'ITEM AL' OR s.ShortDesc1 = 'Non-exchange Revenue' OR s.ShortDesc1 = 'Exchange Revenue'))
				OR ((i.SCOAVersion = 2 OR i.SCOAVersion = 3) AND (s.AccountNumberPrefix = 'IL' OR s.AccountNumberPrefix = 'IA' OR s.ShortDesc1 = 'Non-exchange Revenue' OR s.ShortDesc1 = 'Exchange Revenue'))
			THEN 
				CASE 
					WHEN s.ShortDesc2 = ''
					THEN ''
					ELSE CONCAT(s.ShortDesc2, ' [', s.ShortDesc0, ' - ', s.ShortDesc1, ']')
				END
			ELSE CONCAT(s.ShortDesc1, ' [', s.ShortDesc0 , ']')
		END)
LEFT JOIN _as_DORDERA_Sdbip sdbip on sdbip.Code = i.SDBIPCode
WHERE i.ImportBatchId = {batchId}


-- =============================================
-- Set duplicate status
-- =============================================
UPDATE A	
	SET Status = 3
	FROM _as_DORDERA_AccountExtensionImport A
		 LEFT JOIN (
SELECT 
	SegmentModel0Guid,
	SegmentModel0Description,
	SegmentModel1Guid,
	SegmentModel1Description,
	SegmentModel2Guid,
	SegmentModel2Description,
	SegmentModel3Guid,
	SegmentModel3Description,
	SegmentModel4Guid,
	SegmentModel4Description,
	SegmentModel5Guid,
	SegmentModel5Description,
	SegmentModel6Description,
	Count(*) as Dups
FROM (
	SELECT 
		SegmentModel0Guid,
		CASE WHEN segment0Breakdown = 'Required' THEN  SegmentModel0Description ELSE '' END as  SegmentModel0Description,
		SegmentModel1Guid,
		CASE WHEN segment1Breakdown = 'Required' THEN  SegmentModel1Description ELSE '' END as  SegmentModel1Description,
		SegmentModel2Guid,
		CASE WHEN segment2Breakdown = 'Required' THEN  SegmentModel2Description ELSE '' END as  SegmentModel2Description,
		SegmentModel3Guid,
		CASE WHEN segment3Breakdown = 'Required' THEN  SegmentModel3Description ELSE '' END as  SegmentModel3Description,
		SegmentModel4Guid,
		CASE WHEN segment4Breakdown = 'Required' THEN  SegmentModel4Description ELSE '' END as  SegmentModel4Description,
		SegmentModel5Guid,
		CASE WHEN segment5Breakdown = 'Required' THEN  SegmentModel5Description ELSE '' END as  SegmentModel5Description,
		SegmentModel6Description

	FROM _as_DORDERA_AccountExtensionImport A
		 where importbatchid= {batchId} 
) Batch
 GROUP BY 
	SegmentModel0Guid,
	SegmentModel0Description,
	SegmentModel1Guid,
	SegmentModel1Description,
	SegmentModel2Guid,
	SegmentModel2Description,
	SegmentModel3Guid,
	SegmentModel3Description,
	SegmentModel4Guid,
	SegmentModel4Description,
	SegmentModel5Guid,
	SegmentModel5Description,
	SegmentModel6Description
HAVING COUNT(*) >1
) Duplicates
	ON 
		Duplicates.SegmentModel0Guid		    =   A.SegmentModel0Guid AND
		Duplicates.SegmentModel0Description	    =   CASE WHEN segment0Breakdown = 'Required' THEN  a.SegmentModel0Description ELSE '' END AND
		Duplicates.SegmentModel1Guid		    =   A.SegmentModel1Guid AND
		Duplicates.SegmentModel1Description	    =   CASE WHEN segment1Breakdown = 'Required' THEN  a.SegmentModel1Description ELSE '' END AND 
		Duplicates.SegmentModel2Guid		    =   A.SegmentModel2Guid AND
		Duplicates.SegmentModel2Description	    =   CASE WHEN segment2Breakdown = 'Required' THEN  a.SegmentModel2Description ELSE '' END AND 
		Duplicates.SegmentModel3Guid		    =   A.SegmentModel3Guid AND
		Duplicates.SegmentModel3Description	    =   CASE WHEN segment3Breakdown = 'Required' THEN  a.SegmentModel3Description ELSE '' END AND 
		Duplicates.SegmentModel4Guid		    =   A.SegmentModel4Guid AND
		Duplicates.SegmentModel4Description	    =   CASE WHEN segment4Breakdown = 'Required' THEN  a.SegmentModel4Description ELSE '' END AND 
		Duplicates.SegmentModel5Guid		    =   A.SegmentModel5Guid AND
		Duplicates.SegmentModel5Description	    =   CASE WHEN segment5Breakdown = 'Required' THEN  a.SegmentModel5Description ELSE '' END AND 
		Duplicates.SegmentModel6Description     =   A.SegmentModel6Description 

WHERE importbatchid= {batchId}
AND Duplicates.SegmentModel0Guid IS NOT NULL


-- =============================================
-- Set already exists status
-- =============================================
UPDATE import 
	SET Status = 5
	FROM _as_DORDERA_AccountExtensionImport import 
LEFT JOIN _as_DORDERA_SegmentModel sm0 ON import.SegmentModel0Guid = sm0.NodeGuid
					AND sm0.Description = CASE WHEN import.segment0Breakdown = 'Required' THEN import.SegmentModel0Description ELSE sm0.Description END
LEFT JOIN _as_DORDERA_SegmentModel sm1 ON import.SegmentModel1Guid = sm1.NodeGuid
					AND sm1.Description = CASE WHEN import.Segment1Breakdown = 'Required' THEN import.SegmentModel1Description ELSE sm1.Description END
LEFT JOIN _as_DORDERA_SegmentModel sm2 ON import.SegmentModel2Guid = sm2.NodeGuid
					AND sm2.Description = CASE WHEN import.segment2Breakdown = 'Required' THEN import.SegmentModel2Description ELSE sm2.Description END
LEFT JOIN _as_DORDERA_SegmentModel sm3 ON import.SegmentModel3Guid = sm3.NodeGuid
					AND sm3.Description = CASE WHEN import.segment3Breakdown = 'Required' THEN import.SegmentModel3Description ELSE sm3.Description END
LEFT JOIN _as_DORDERA_SegmentModel sm4 ON import.SegmentModel4Guid = sm4.NodeGuid
					AND sm4.Description = CASE WHEN import.segment4Breakdown = 'Required' THEN import.SegmentModel4Description ELSE sm4.Description END
LEFT JOIN _as_DORDERA_SegmentModel sm5 ON import.SegmentModel5Guid = sm5.NodeGuid
					AND sm5.Description = CASE WHEN import.segment5Breakdown = 'Required' THEN import.SegmentModel5Description ELSE sm5.Description END
LEFT JOIN _as_DORDERA_SegmentModel sm6 ON import.SegmentModel6Description= sm6.Description
LEFT JOIN _as_DORDERA_AccountExtension ext ON ext.SegmentModel0Id = sm0.id 
					AND ext.SegmentModel1Id = sm1.id 
					AND ext.SegmentModel2Id = sm2.id 
					AND ext.SegmentModel3Id = sm3.id 
					AND ext.SegmentModel4Id = sm4.id 
					AND ext.SegmentModel5Id = sm5.id
					AND ext.SegmentModel6Id = sm6.id
WHERE import.ImportBatchId = {batchId}
AND sm0.id IS NOT NULL
AND sm1.id IS NOT NULL
AND sm2.id IS NOT NULL
AND sm3.id IS NOT NULL
AND sm4.id IS NOT NULL
AND sm5.id IS NOT NULL
AND sm6.id IS NOT NULL
AND ext.Name IS NOT NULL


-- =============================================
-- Set processed accounts to processed status
-- =============================================
UPDATE _as_DORDERA_AccountExtensionImport 
	SET Status = 2
	WHERE Status = 1
	AND SDBIPID IS NOT NULL
	AND AccountType IS NOT NULL
	AND ImportBatchId = {batchId}";
            // Uses its own SqlConnection and command, not Core.Database helpers, so it can set the
            // long command timeout for the multi-statement script.
            using (SqlConnection dbConnection = new SqlConnection(Core.Database.Connection.GetConnectionString()))
            using (SqlCommand command = dbConnection.CreateCommand())
            {
                command.CommandText = sql;
                // The timeout is in seconds, so the script can run for more than a day before
                // ADO.NET cancels it.
                command.CommandTimeout = 100000;
                dbConnection.Open();
                command.ExecuteNonQuery();
                // The connection is closed here before the using blocks dispose it.
                dbConnection.Close();
            }
        }


        /// <summary>
        /// Make the table ready for import
        /// </summary>
        /// <param name="table"></param>
        private void PrepareAccountsTable(DataTable table, long batchId, int scoaVersion)
        {
            new AccountExtensionImport();
            // Renames columns before the first column is removed, so the Columns lookups still
            // point at the file's layout. The new names are the staging table's column names.
            // Segment N in the file becomes SegmentModel(N-1), so file segment 1 is SegmentModel0.
            table.Columns[Columns.ACCOUNTDESCRIPTION].ColumnName = "Description";
            table.Columns[Columns.SEGMENT1].ColumnName = "SegmentModel0Guid";
            table.Columns[Columns.SEGMENT1DESCRIPTION].ColumnName = "SegmentModel0Description";
            table.Columns[Columns.SEGMENT2].ColumnName = "SegmentModel1Guid";
            table.Columns[Columns.SEGMENT2DESCRIPTION].ColumnName = "SegmentModel1Description";
            table.Columns[Columns.SEGMENT3].ColumnName = "SegmentModel2Guid";
            table.Columns[Columns.SEGMENT3DESCRIPTION].ColumnName = "SegmentModel2Description";
            table.Columns[Columns.SEGMENT4].ColumnName = "SegmentModel3Guid";
            table.Columns[Columns.SEGMENT4DESCRIPTION].ColumnName = "SegmentModel3Description";
            table.Columns[Columns.SEGMENT5].ColumnName = "SegmentModel4Guid";
            table.Columns[Columns.SEGMENT5DESCRIPTION].ColumnName = "SegmentModel4Description";
            table.Columns[Columns.SEGMENT6].ColumnName = "SegmentModel5Guid";
            table.Columns[Columns.SEGMENT6DESCRIPTION].ColumnName = "SegmentModel5Description";
            table.Columns[Columns.SEGMENT7DESCRIPTION].ColumnName = "SegmentModel6Description";
            table.Columns[Columns.SDBIP_CODE].ColumnName = "SDBIPCode";
            // Removing the first column shifts every later column left, which is why this comes
            // after all renames.
            table.Columns.RemoveAt(0);
            // Deletes the leading non-data rows, including the general-information row, so only
            // account rows reach the insert; this is the same START_ROW_ACCOUNTS offset Validate
            // starts from.
            for (var i = 0; i < Columns.START_ROW_ACCOUNTS; i++)
            {
                table.Rows.RemoveAt(0);
            }

            // Adds the audit and tracking columns the staging table expects. Breakdown, SDBIPID
            // and duplicate flags are not added here; UpdateImports sets them in SQL after the
            // insert.
            table.Columns.Add("ImportBatchId", typeof(long));
            table.Columns.Add("SCOAVersion", typeof(int));
            table.Columns.Add("CreationDate", typeof(DateTime));
            table.Columns.Add("CreatedOnDate", typeof(DateTimeOffset));
            table.Columns.Add("LastUpdateDate", typeof(DateTime));
            table.Columns.Add("LastModificationDate", typeof(DateTimeOffset));
            table.Columns.Add("Status", typeof(ImportStatus));
            table.Columns.Add("AccountType", typeof(int));

            // Every row is stamped with the same batch and version, and starts as
            // ImportStatus.New, which the status updates in UpdateImports move on from.
            foreach (DataRow row in table.Rows)
            {
                row["ImportBatchId"] = batchId;
                row["SCOAVersion"] = scoaVersion;
                // Stores the local time in the DateTime columns and UTC in the DateTimeOffset
                // columns.
                row["CreationDate"] = DateTime.Now;
                row["CreatedOnDate"] = DateTimeOffset.UtcNow;
                row["LastUpdateDate"] = DateTime.Now;
                row["LastModificationDate"] = DateTimeOffset.UtcNow;
                row["Status"] = ImportStatus.New;
            }
            

        }

        /// <summary>
        /// Validate the import file
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public ValidationResult Validate(DataTable table, long batchId)
        {
            // Collects one message per failing row; the first failing check in a row ends that
            // row's checks, so each row adds at most one entry.
            var validationErrors = new List<ImportValidation>();


            // Same version parsing as Import. Here the table is unchanged, so rows and columns are
            // read by their original positions.
            var scoaVersion = ScoaHelper.GetInternalVersionFromScoaString(table.Rows[Columns.GENERAL_INFORMATION_ROW_ACCOUNTS][Columns.SCOA_VERSION]?.ToString() ?? "");
            var scoaInfo = new ScoaDatabaseHelper(Core).GetScoaVersionByInternalVersion(scoaVersion);

            // Decides whether a blank MSC description (file segment 7) is rejected; the setting is
            // read once for the whole file, not once per row.
            var segment6Mandatory = SegmentSetupTableHelper.CheckIfSegmentIsMandatory(Core, 6);

            // Starts at the first data row. The index passed on is the DataTable row index, so
            // messages carry that index, not a spreadsheet row number.
            for (var i = Columns.START_ROW_ACCOUNTS; i < table.Rows.Count; i++)
            {
                // A failure on one row, such as a database error or a missing column, is recorded
                // against that row and validation goes on with the next row.
                try
                {
                    var validationResult = ValidateAccountFromDataRow(table.Rows[i], scoaInfo.ScoaTableName, segment6Mandatory, i);
                    if (!validationResult.Success)
                    {
                        validationErrors.Add(validationResult.Data);
                    }
                }
                catch (Exception e)
                {
                    validationErrors.Add(new ImportValidation(i, e.Message));
                }
            }

            // Success only when no row produced a message; GenerateFile is set in both cases.
            return new ValidationResult()
            {
                Success = !validationErrors.Any(),
                Results = validationErrors,
                GenerateFile = true
            };
        }

        /// <summary>
        /// Validate a single row of a file
        /// </summary>
        /// <param name="row"></param>
        /// <param name="scoaTableName"></param>
        /// <param name="segment6Mandatory"></param>
        /// <param name="rowNumber"></param>
        /// <returns></returns>
        private ImportValidationResult ValidateAccountFromDataRow(DataRow row, string scoaTableName, bool segment6Mandatory, int rowNumber)
        {
            // Null cells come back as DBNull, whose ToString() is "", so blank cells are caught by
            // the "" comparisons below.
            var mscSegmentDescription = row[Columns.SEGMENT7DESCRIPTION]?.ToString();
            var sdbipCode = row[Columns.SDBIP_CODE]?.ToString();
            var projectGuid = row[Columns.SEGMENT1]?.ToString();
            var projectDescription = row[Columns.SEGMENT1DESCRIPTION]?.ToString();
            var itemGuid = row[Columns.SEGMENT2]?.ToString();
            var itemDescription = row[Columns.SEGMENT2DESCRIPTION]?.ToString();
            var fundGuid = row[Columns.SEGMENT3]?.ToString();
            var fundDescription = row[Columns.SEGMENT3DESCRIPTION]?.ToString();
            var functionGuid = row[Columns.SEGMENT4]?.ToString();
            var functionDescription = row[Columns.SEGMENT4DESCRIPTION]?.ToString();
            var regionalGuid = row[Columns.SEGMENT5]?.ToString();
            var regionalDescription = row[Columns.SEGMENT5DESCRIPTION]?.ToString();
            var costingGuid = row[Columns.SEGMENT6]?.ToString();
            var costingDescription = row[Columns.SEGMENT6DESCRIPTION]?.ToString();


            // Descriptions for file segments 1 to 6 are always required here, whatever breakdown
            // rule the SCOA table has; the MSC description is checked separately.
            if (projectDescription == "" || itemDescription == "" || fundDescription == "" || functionDescription == "" || regionalDescription == "" || costingDescription == "")
                return new ImportValidationResult(new ImportValidation(rowNumber, "Description is missing"));

            // Both operands are bools, so & just combines them: blank MSC fails only when segment
            // 6 is set as mandatory.
            if (mscSegmentDescription == "" & segment6Mandatory)
                return new ImportValidationResult(new ImportValidation(rowNumber, "MSC Segment missing"));


            // The parameters are shared by both queries below and are passed as parameters; only
            // the SCOA table name is spliced into the SQL text.
            var parameters = new Dictionary<string, object>()
            {
                {"@projectGuid", projectGuid},
                {"@itemGuid", itemGuid},
                {"@fundGuid", fundGuid},
                {"@functionGuid", functionGuid},
                {"@regionalGuid", regionalGuid},
                {"@costingGuid", costingGuid},
                {"@mscSegmentDescription", mscSegmentDescription},
                {"@sdbipCode", sdbipCode}
            };

            // Check if the guids exist
            var sql = $@"
SELECT CASE 
	WHEN (SELECT COUNT(*) FROM [SCOA].[dbo].[{scoaTableName}] WHERE SCOAId IN (
	 @projectGuid,
	 @itemGuid,
	 @fundGuid,
	 @functionGuid,
	 @regionalGuid,
	 @costingGuid)) = 6
	 AND 
	 (EXISTS (SELECT idSegment, cCode FROM _etblGLSegment WHERE cDescription = @mscSegmentDescription AND iSegmentNo = 6) OR @mscSegmentDescription = '')
	 AND 
	 (EXISTS (SELECT * FROM _as_DORDERA_Sdbip WHERE Code = @sdbipCode) OR @sdbipCode = '')
	THEN 1
	WHEN @mscSegmentDescription <> '' AND NOT EXISTS (SELECT idSegment, cCode FROM _etblGLSegment WHERE cDescription = @mscSegmentDescription AND iSegmentNo = 6)
	THEN 2
	WHEN @sdbipCode <> '' AND NOT EXISTS (SELECT * FROM _as_DORDERA_Sdbip WHERE Code = @sdbipCode)
	THEN 3
	ELSE 0
END";
            // The CASE gives 1 when all six GUIDs are found (COUNT = 6) and the MSC and SDBIP
            // values exist or are blank. It gives 2 for an unknown MSC description and 3 for an
            // unknown SDBIP code, and 0 otherwise. The order of the WHEN branches gives the MSC
            // error first when both fail.
            var result = Core.Database.RunScalar<int>(sql, parameters);

            // Fast path: a single query accepts the row without loading SCOA rows.
            if (result == 1)
            {
                return new ImportValidationResult();
            }

            // The description check repeats what the SQL already tested for code 2.
            if (result == 2 && mscSegmentDescription != "")
            {
                return new ImportValidationResult(new ImportValidation(rowNumber, $"MSC Segment ({mscSegmentDescription}) does not exist"));
            }

            // A code of 0 or an unreported code falls through to the per-GUID check, which names
            // each missing segment.
            if (result == 3 && sdbipCode != "")
            {
                return new ImportValidationResult(new ImportValidation(rowNumber, $"SDBIP with code {sdbipCode} does not exist"));

            }


            // Reached when the count check failed. If two segments share one GUID, the IN list
            // yields at most 5 rows, so COUNT is not 6; the per-segment checks below then find
            // every GUID and the row is accepted.
            sql = $@"
SELECT * FROM [SCOA].[dbo].[{scoaTableName}] WHERE SCOAId IN (
	@projectGuid,
	@itemGuid,
	@fundGuid,
	@functionGuid,
	@regionalGuid,
	@costingGuid)";

            // If the guids don't exist, add validation message
            var existingGuids = Core.Database.FillTable(sql, parameters);

            // The found GUIDs are turned into strings with Guid.ToString(), the lowercase
            // hyphenated form. IndexOf then compares the file's text to them exactly, case
            // included.
            var guids = new List<string>();

            foreach (DataRow guidRow in existingGuids.Rows)
            {
                // FieldOrDefault gives Guid.Empty when the column value can't be read, so that row
                // adds the all-zero GUID text.
                guids.Add(guidRow.FieldOrDefault<Guid>("SCOAId").ToString());
            }

            // Checks all six segments so one message names every missing one, for example "item
            // segment (x) does not exist, fund segment (y) does not exist".
            var nonExistentSegments = new List<string>();

            if (guids.IndexOf(projectGuid) == -1)
            {
                nonExistentSegments.Add($"project segment ({projectGuid}) does not exist");
            }

            if (guids.IndexOf(itemGuid) == -1)
            {
                nonExistentSegments.Add($"item segment ({itemGuid}) does not exist");
            }

            if (guids.IndexOf(fundGuid) == -1)
            {
                nonExistentSegments.Add($"fund segment ({fundGuid}) does not exist");
            }

            if (guids.IndexOf(functionGuid) == -1)
            {
                nonExistentSegments.Add($"function segment ({functionGuid}) does not exist");
            }

            if (guids.IndexOf(regionalGuid) == -1)
            {
                nonExistentSegments.Add($"regional segment ({regionalGuid}) does not exist");
            }

            if (guids.IndexOf(costingGuid) == -1)
            {
                nonExistentSegments.Add($"costing segment ({costingGuid}) does not exist");
            }

            // The messages are joined with ", " into a single validation entry for the row.
            if (nonExistentSegments.Count > 0)
            {
                return
                    new ImportValidationResult(new ImportValidation(rowNumber, string.Join(", ", nonExistentSegments.ToArray())));
            }

            // Reached when every GUID was found one by one, as with the shared-GUID case above.
            return new ImportValidationResult();
        }

        /// <summary>
        /// Hands the batch to the stored procedure, then returns how many of the batch's rows now
        /// have Pushed status; the overwrite flag is not passed to the procedure.
        /// </summary>
        public int PushBatch(long batchId, bool overwrite)
        {
            // These parameters are used only by the count query at the end; the EXEC call carries
            // the batch id inline.
            var parameters = new Dictionary<string, object>()
            {
                {"@importBatchId", batchId},
                {"@pushedStatus", (int) ImportStatus.Pushed}
            };

            // The batch id is a long, so interpolating it can only produce a number in the EXEC
            // text.
            var sql = $@"EXEC _as_InsertAccountExtensionImports {batchId};";
            using (SqlConnection dbConnection = new SqlConnection(Core.Database.Connection.GetConnectionString()))
            using (SqlCommand command = dbConnection.CreateCommand())
            {
                command.CommandText = sql;
                command.CommandTimeout = 100000;
                dbConnection.Open();
                command.ExecuteNonQuery();
                dbConnection.Close();
            }


            // Counting after the procedure runs gives the number of rows pushed in this call, read
            // from the staging table's status, not from the procedure's result.
            return Core.Database.RunScalar<int>($@"
   SELECT COUNT(*) 
   FROM {new AccountExtensionImport().TableName} 
   where ImportBatchId = @importBatchId 
   and status = @pushedStatus ", parameters);
        }

        /// <summary>
        /// Returns false for every batch.
        /// </summary>
        public bool HasAlreadyExist(long batchId)
        {
            return false;
        }

        /// <summary>
        /// Recomputes the already-exists flag for a batch in two steps. Rows at AlreadyExists are
        /// first reset to Processed, then those that still match an existing account are flagged
        /// again. The reset makes a row whose account no longer exists end at Processed.
        /// </summary>
        public void UpdateStatusses(long batchId)
        {
            // Used only by the first UPDATE; the second has its own parameter set with a
            // differently spelled key that matches its SQL.
            var parameters = new Dictionary<string, object>()
            {
                {"@batchId", batchId},
                {"@processedStatus", (int) ImportStatus.Processed},
                {"@alreadyExsitsStatus", (int) ImportStatus.AlreadyExists},
            };

            // Only rows at AlreadyExists are reset; rows at duplicate, new or pushed status are
            // left as they are.
            Core.Database.Run($@"
UPDATE {new AccountExtensionImport(Core).TableName}
SET Status = @processedStatus
WHERE Status = @alreadyExsitsStatus
AND ImportBatchId = @batchId;", parameters);

            // Same matching as the already-exists step in UpdateImports. A segment matches by
            // GUID, plus description when its breakdown is 'Required'. The MSC segment matches by
            // description only, and an account extension must match all seven segment ids. A row
            // is flagged only when every join finds a row and the extension has a name.
            Core.Database.Run($@"
UPDATE import 
	SET Status = @alreadyExistsStatus
	FROM {new AccountExtensionImport(Core).TableName} import 
LEFT JOIN {new SegmentModel(Core).TableName} sm0 ON import.SegmentModel0Guid = sm0.NodeGuid
					AND sm0.Description = CASE WHEN import.segment0Breakdown = 'Required' THEN import.SegmentModel0Description ELSE sm0.Description END
LEFT JOIN {new SegmentModel(Core).TableName} sm1 ON import.SegmentModel1Guid = sm1.NodeGuid
					AND sm1.Description = CASE WHEN import.Segment1Breakdown = 'Required' THEN import.SegmentModel1Description ELSE sm1.Description END
LEFT JOIN {new SegmentModel(Core).TableName} sm2 ON import.SegmentModel2Guid = sm2.NodeGuid
					AND sm2.Description = CASE WHEN import.segment2Breakdown = 'Required' THEN import.SegmentModel2Description ELSE sm2.Description END
LEFT JOIN {new SegmentModel(Core).TableName} sm3 ON import.SegmentModel3Guid = sm3.NodeGuid
					AND sm3.Description = CASE WHEN import.segment3Breakdown = 'Required' THEN import.SegmentModel3Description ELSE sm3.Description END
LEFT JOIN {new SegmentModel(Core).TableName} sm4 ON import.SegmentModel4Guid = sm4.NodeGuid
					AND sm4.Description = CASE WHEN import.segment4Breakdown = 'Required' THEN import.SegmentModel4Description ELSE sm4.Description END
LEFT JOIN {new SegmentModel(Core).TableName} sm5 ON import.SegmentModel5Guid = sm5.NodeGuid
					AND sm5.Description = CASE WHEN import.segment5Breakdown = 'Required' THEN import.SegmentModel5Description ELSE sm5.Description END
LEFT JOIN {new SegmentModel(Core).TableName} sm6 ON import.SegmentModel6Description= sm6.Description

LEFT JOIN {new AccountExtension(Core).TableName} ext ON ext.SegmentModel0Id = sm0.id 
					AND ext.SegmentModel1Id = sm1.id 
					AND ext.SegmentModel2Id = sm2.id 
					AND ext.SegmentModel3Id = sm3.id 
					AND ext.SegmentModel4Id = sm4.id 
					AND ext.SegmentModel5Id = sm5.id
					AND ext.SegmentModel6Id = sm6.id
WHERE import.ImportBatchId = @batchId
AND sm0.id IS NOT NULL
AND sm1.id IS NOT NULL
AND sm2.id IS NOT NULL
AND sm3.id IS NOT NULL
AND sm4.id IS NOT NULL
AND sm5.id IS NOT NULL
AND sm6.id IS NOT NULL
AND ext.Name IS NOT NULL", new Dictionary<string, object>()
            {
                {"@batchId", batchId}, 
                {"@alreadyExistsStatus", (int)ImportStatus.AlreadyExists}
            });

        }
    }
}
