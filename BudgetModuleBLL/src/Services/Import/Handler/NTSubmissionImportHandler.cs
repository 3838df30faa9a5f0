/*
 * Imports an NT submission sheet for an import batch in stages. Import looks up the SCOA table for
 * the batch's SCOA version and renames the sheet's columns, naming the SCOA columns after the
 * scoafile of the first row's ids. It then drops that first row, bulk-inserts the remaining rows
 * into the raw import table and builds processed rows by matching each line's composed account
 * string against account extensions. Rows whose account string matches several accounts stay
 * invalid until UpdateLines redistributes their amounts. IsValid reports whether any invalid row
 * remains, and PushBatch copies the matched rows onward and runs the importer procedure.
 */
using Lordenix;
using Lordenix.Report;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Helpers.Database;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Models.Import;
using BudgetModule.BLL.Structs.Import;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace BudgetModule.BLL.Services.Import.Handler
{
    public class NTSubmissionImportHandler : IImportHandler
    {
        private readonly LordenixCore Core;
        /// <summary>
        /// This is the raw table that the prepared sheet is bulk-inserted into; ProcessImports
        /// reads the same table by its literal name.
        /// </summary>
        private readonly string IMPORT_TABLE_NAME = "_as_DORDERA_NTSubmissionImport";

        public NTSubmissionImportHandler(LordenixCore Core)
        {
            this.Core = Core;
        }

        /// <summary>
        /// Always reports that no import exists, so this handler never refuses a repeated import of
        /// a batch.
        /// </summary>
        public bool HasAlreadyExist(long batchId)
        {
            return false;
        }


        /// <summary>
        /// The order of steps matters. PrepareTable needs the SCOA table to rename the columns, the
        /// bulk insert needs the renamed columns to match the import table, and ProcessImports
        /// reads the inserted rows. SuccessfulImports counts the data rows left after the id row
        /// was removed.
        /// </summary>
        public ImportResult Import(DataTable table, long batchId)
        {
            ImportBatch importBatch = new ImportBatch();
            importBatch.Load(batchId);

            // TOP 1 yields a single table name even if several rows share the version.
            var scoaTable = Core.Database.RunScalar<string>("SELECT TOP 1 ScoaTableName FROM [SCOA].[DBO].[_as_SCOA_ScoaVersions] WHERE InternalVersion = @version", new Dictionary<string, object>() { { "@version", importBatch.ScoaVersion }});

            PrepareTable(table, batchId, scoaTable);
            DatabaseHelper.InsertDataTable(IMPORT_TABLE_NAME, table, Core);
            ProcessImports(batchId, importBatch.ScoaVersion, scoaTable);

            return new ImportResult()
            {
                SuccessfulImports = table.Rows.Count,
                Success = true
            };
        }

        public int PushBatch(long batchId, bool overwrite)
        {
            // Only invalid rows that do have an account block the push; rows whose account string
            // found no account extension are not pushed and do not block.
            if (Core.Database.RunScalar<int>("SELECT COUNT(*) FROM _as_DORDERA_NTSubmissionImportProcessed WHERE BatchId = @batchId AND Valid = 0 AND AccountExtensionId IS NOT NULL;", new Dictionary<string, object>() { { "@batchId", batchId } }) > 0)
            {
                throw new InvalidOperationException("There are invalid account in this batch");
            }

            // Copies only the batch's matched rows, those with an AccountExtensionId, into the
            // mapped table.
            Core.Database.Run(@"
INSERT INTO _as_DORDERA_NTSubmissionImportMapped (
	AccountExtensionID,
	FinancialYear,
	LineType,
	Amount,
	BatchId
)
SELECT AccountExtensionid, FinancialYear, LineType, Amount, BatchId 
FROM _as_DORDERA_NTSubmissionImportProcessed 
WHERE BatchId = @batchId
AND AccountExtensionId IS NOT NULL", new Dictionary<string, object>() { { "@batchId", batchId }});

            // The stored procedure receives the batch id, and the method returns 0 whatever the
            // procedure does.
            Core.Database.Run("exec _as_sp_NTBudgetImporter @BatchID = @pushBatchId", new Dictionary<string, object> { { "@pushBatchId", batchId } });
            return 0;
        }

        public void UpdateStatusses(long batchId)
        {
            //Not used, because of complex validation
        }

        /// <summary>
        /// Accepts every table without checks; validity is tracked instead on each processed row
        /// through its Valid column.
        /// </summary>
        public ValidationResult Validate(DataTable table, long batchId)
        {
            return new ValidationResult()
            {
                Success = true
            };
        }

        /// <summary>
        /// Expects the sheet's first row to hold SCOA ids in columns 3 to 8, with the data in the
        /// rows after it. Columns 0, 1, 2 and 9 are renamed by position.
        /// </summary>
        private void PrepareTable(DataTable table, long batchId, string scoaTable)
        {
            // The new column is appended at the end, so the renames by position below are not
            // affected.
            table.Columns.Add("BatchId", typeof(long));

            table.Columns[0].ColumnName = "DemarcationCode";
            table.Columns[1].ColumnName = "FincialYearID";
            table.Columns[2].ColumnName = "LineType";
            table.Columns[9].ColumnName = "Amount";

            // Maps the scoafile of a column's SCOA id to the import table column that receives
            // that segment's Guid.
            Dictionary<string, string> nameReplacement = new Dictionary<string, string>()
            {
                {"COSTING",         "CostingGuid"},
                {"FUNCTION",        "FunctionGuid"},
                {"FUND",            "FundGuid"},
                {"ITEM",            "ItemGuid"},
                {"PROJECT",         "ProjectGuid"},
                {"REGIONAL",        "RegionalGuid"}
            };

            // Positions 3 through 8 are the six SCOA segment columns. For example, if the first
            // row holds an id in column 5 whose scoafile is FUND, column 5 becomes FundGuid. A
            // scoafile not in the map leaves the sheet's column name unchanged.
            for (var i = 3; i < 9; i++)
            {
                var newName = GetScoaFile((string)table.Rows[0].ItemArray[i], scoaTable); //get the scoa File from the scoaitem
                if (nameReplacement.ContainsKey(newName)) //if the scoa file is in the list of guids, rename it to the Guid
                {
                    table.Columns[i].ColumnName = nameReplacement[newName];
                }

            }
            // The id row has now been read, so it is removed and only real data rows remain.
            table.Rows.RemoveAt(0);
            foreach (DataRow row in table.Rows)
            {
                // Tags each remaining row with the batch, so the later SQL stages can filter by
                // BatchId.
                row["BatchId"] = batchId;
            }
        }

        /// <summary>
        /// Doubles every closing bracket so the name can sit inside [ ]; for example, a]b becomes
        /// a]]b. A null name stays null.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return name?.Replace("]", "]]");
        }

        /// <summary>
        /// The SCOA id is passed as a parameter, and the table name is placed between brackets
        /// after escaping.
        /// </summary>
        private string GetScoaFile(string ScoaId, string scoaTableName)
        {
            return Core.Database.RunScalar<string>("SELECT scoafile"
                                                 + " FROM [SCOA].[DBO].[" + QuoteIdentifier(scoaTableName) + "]"
                                                 + " WHERE SCOAId = @scoaId", new Dictionary<string, object> { { "@scoaId", ScoaId } });
        }

        private void ProcessImports(long batchId, long scoaVersion, string scoaTable)
        {
            // The name is escaped once here because it is concatenated into six joins below.
            scoaTable = QuoteIdentifier(scoaTable);
            // Builds processed rows for the batch's raw lines with line type TABB, ORGB, IBY1,
            // IBY2 or ADJB. The first 36 characters of each Guid select a SCOA item. A longer Guid
            // carries a breakdown number in its last five characters, appended after a dash; for
            // example, a Guid ending in 00012 turns shortcode P1 into P1-12, while a breakdown of
            // 0 adds nothing. The six parts are joined with slashes as
            // project/item/fund/function/region/costing and compared with the six segment codes of
            // account extensions of the same SCOA version. When one string matches several
            // accounts, ROW_NUMBER keeps the full amount on the first row and puts 0 on the
            // others. Every row starts with Valid = 0.
            Core.Database.Run(@"INSERT INTO _as_DORDERA_NTSubmissionImportProcessed
(
	AccountExtensionID, 
    MasterSubAccount, 
    MinimalizedMasterSubAccount,
    NTMinimalizedAccount,
    FinancialYear,
	LineType,
	RowNumber,
	Amount,
	BatchId,
	Valid
)
SELECT 
    
    AV.AccountExtensionID,
    MasterSubAccount =Av.Name,
    MinimalizedMasterSubAccount = MSA ,
    NTMinimalizedAccount = FileNT.Master_sub_account,
    --ToSplit = Case when HasMultipleOptions > 1 Then 'Please specify' Else '' END ,
    --HasMultipleOptions,
    FincialYearID as FinancialYear,
    LineType,
    ROW_NUMBER() OVER (
                                PARTITION BY MSA,LineType
                                ORDER BY AV.AccountExtensionID asc) RowNumber,
    Case when ROW_NUMBER() OVER (
                                PARTITION BY MSA,LineType
                                ORDER BY AV.AccountExtensionID asc) =  1 Then Amount else 0 END as Amount,
	BatchId
	, Valid = 0 
    
from
    (    
        SELECT
            Master_sub_account = Project_Shortcode    +    CASE WHEN   ProjectBreakdown <>'0'  THEN '-'+CAST(ProjectBreakdown as varchar(10)) ELSE '' END    +'/'+
                                 Item_Shortcode        +    CASE WHEN    ItemBreakdown <>'0'  THEN '-'+CAST(ItemBreakdown as varchar(10)) ELSE '' END +'/'+
                                 Fund_Shortcode        +    CASE WHEN    FundBreakdown <>'0'  THEN '-'+CAST(FundBreakdown as varchar(10)) ELSE '' END +'/'+
                                 FunctionG_Shortcode+    CASE WHEN    FunctionBreakdown <>'0'  THEN '-'+CAST(FunctionBreakdown as varchar(10)) ELSE '' END +'/'+
                                 Region_Shortcode     +    CASE WHEN   RegionBreakdown <>'0'  THEN '-'+CAST(RegionBreakdown as varchar(10)) ELSE '' END +'/'+
                                 Costing_Shortcode     +    CASE WHEN   CostingBreakdown <>'0'  THEN '-'+CAST(CostingBreakdown as varchar(10)) ELSE '' END 
            ,*
    
         from (
        SELECT 
            Project_Shortcode = project.Shortcode,
            FunctionG_Shortcode = FunctionG.Shortcode,
            Item_Shortcode = Item.Shortcode,
            Fund_Shortcode = Fund.Shortcode,
            Costing_Shortcode = Costing.ShortCode,
            Region_Shortcode = Region.Shortcode,
            Case WHEN Len(ProjectGuid) >36 THEN CAST(Right(ProjectGuid,5) as integer) else '' END as ProjectBreakdown,
            Case WHEN Len(FunctionGuid) >36 THEN CAST(Right(FunctionGuid,5) as integer) else '' END as FunctionBreakdown,
            Case WHEN Len(ItemGuid) >36 THEN CAST(Right(ItemGuid,5) as integer) else '' END as ItemBreakdown,
            Case WHEN Len(FundGuid) >36 THEN CAST(Right(FundGuid,5)as integer)  else '' END as FundBreakdown,
            Case WHEN Len(CostingGuid) >36 THEN CAST(Right(CostingGuid,5)as integer)  else '' END as CostingBreakdown,
            Case WHEN Len(RegionalGuid) >36 THEN CAST(Right(RegionalGuid,5) as integer) else '' END as RegionBreakdown,
        I.* from
            _as_DORDERA_NTSubmissionImport I
        LEFT JOIN SCOA.[dbo].[" + scoaTable + @"] project ON Project.SCOAID = LEFT(i.ProjectGuid,36)
        LEFT JOIN SCOA.[dbo].[" + scoaTable + @"] FunctionG ON FunctionG.SCOAID = LEFT(i.FunctionGuid,36)
        LEFT JOIN SCOA.[dbo].[" + scoaTable + @"] Item ON Item.SCOAID = LEFT(i.ItemGuid,36)
        LEFT JOIN SCOA.[dbo].[" + scoaTable + @"] Fund ON Fund.SCOAID = LEFT(i.FundGuid,36)
        LEFT JOIN SCOA.[dbo].[" + scoaTable + @"] Costing ON Costing.SCOAID = LEFT(i.CostingGuid,36)
        LEFT JOIN SCOA.[dbo].[" + scoaTable + @"] Region ON Region.SCOAID = LEFT(i.RegionalGuid,36)
            Where I.LineType in ('TABB','ORGB','IBY1','IBY2', 'ADJB')
            AND I.BatchId = @batchId
             ) NT
            
    ) FileNT
LEFT JOIN 
    (
        
                    Select 
    
                        AccountExtensionId,
                        SegmentModel0Code+'/'+
                        SegmentModel1Code+'/'+
                        SegmentModel2Code+'/'+
                        SegmentModel3Code+'/'+
                        SegmentModel4Code+'/'+
                        SegmentModel5Code
                        as MSA
                        from _as_DORDERA_AccountExtensionAllVersions 
                        where SCOAVERSION = @SCOAVersion
    ) Accounts  ON Accounts.MSA = FileNT.Master_sub_account
    LEFT JOIN _as_DORDERA_AccountExtensionAllVersions  AV on AV.AccountExtensionId =  Accounts. AccountExtensionId AND AV.ScoaVersion = @SCOAVersion
        Order by  MinimalizedMasterSubAccount,LineType,FinancialYear asc", new Dictionary<string, object>() { { "@batchId", batchId }, { "@SCOAVersion", scoaVersion } });

            // Marks rows valid unless their account string has a row number above 1 in the batch.
            // For example, a string matched by two accounts leaves both of its rows at Valid = 0
            // until UpdateLines sets them. Nulls are excluded from the subquery because a single
            // null in a NOT IN list makes every comparison unknown.
            Core.Database.Run(@"
UPDATE _as_DORDERA_NTSubmissionImportProcessed
SET Valid = 1 
WHERE MinimalizedMasterSubAccount NOT IN (
	SELECT DISTINCT MinimalizedMasterSubAccount 
	FROM _as_DORDERA_NTSubmissionImportProcessed 
	WHERE rownumber > 1 AND BatchId = @batchId AND MinimalizedMasterSubAccount IS NOT NULL
) AND BatchId = @batchId", new Dictionary<string, object>() { { "@batchId", batchId } });
        }

        /// <summary>
        /// Returns every processed row of the batch that shares the NTMinimalizedAccount of the
        /// given line, which is the group whose amounts UpdateLines redistributes.
        /// </summary>
        public DataTable GetDetails(long importLineId, long batchId)
        {
            return Core.Database.FillTable(@"
SELECt * FROM _as_DORDERA_NTSubmissionImportProcessed 
WHERE NTMinimalizedAccount IN (
	SELECT NTMinimalizedAccount 
	FROM _as_DORDERA_NTSubmissionImportProcessed 
	WHERE id = @importLineId)
 AND BatchId = @batchId", new Dictionary<string, object>() { { "@importLineId", importLineId }, {"@batchId", batchId} });
        }

        /// <summary>
        /// Updates the field in the lines. Used for updating lines that are to many to just one 
        /// </summary>
        /// <param name="values">The ImportLine Ids with the amount to update.</param>
        /// <returns>Returns a valid ActionResult if successful.</returns>
        public Lordenix.Models.ActionResult<bool> UpdateLines(Dictionary<long, decimal> values)
        {
            // An empty dictionary is refused before any IN list is built, since that list would be
            // empty.
            if (values.Any() == false)
                return Lordenix.Models.ActionResultHelpers.ReturnFailedMessage(false, "No update values found in the list");
            
            //SANITY check to ensure it is update to the same 
            var dtmin = Core.Database.FillTable(@"SELECT  DISTINCT NTMinimalizedAccount FROM _as_DORDERA_NTSubmissionImportProcessed 
WHERE ID in (" + string.Join(", ", values.Keys) + ")");
            // All ids must belong to one NTMinimalizedAccount; ids from different groups yield two
            // or more distinct values and are refused.
            if ( dtmin.Rows.Count > 1)
                return Lordenix.Models.ActionResultHelpers.ReturnFailedMessage(false, "Not all values are for the same minimized account");
            // END SANITY

            var sum = new decimal();
            // The new amounts are summed so they can be compared with the stored total.
            values.ForEach(kvp => sum += kvp.Value);
            

            //Ensures the disrtibution is done against the original amount
            var originalSum = Core.Database.RunScalar<decimal>(@"SELECT SUM(Amount) FROM _as_DORDERA_NTSubmissionImportProcessed 
WHERE ID in ("+string.Join(", ", values.Keys)+")");

            // For example, stored rows holding 100 and 0 may become 60 and 40, because the new sum
            // equals the stored 100; 60 and 30 would be refused.
            if (originalSum != sum)
                return Lordenix.Models.ActionResultHelpers.ReturnFailedMessage(false, "Sum does equal the imported sum");

            // Each line receives its new amount and Valid = 1, one statement per id; this clears
            // the rows flagged by ProcessImports, so IsValid can pass once every group is
            // distributed.
            values.ForEach(kvp => {
                Core.Database.Run(@"
UPDATE _as_DORDERA_NTSubmissionImportProcessed
SET AMOUNT = @amount, Valid = 1 WHERE ID = @id", 
new Dictionary<string, object>() { { "@amount", kvp.Value }, { "@id", kvp.Key } });
            });

            return Lordenix.Models.ActionResultHelpers.ReturnValid( true);
        }

        /// <summary>
        /// Checks whether it can be pushed or not 
        /// </summary>
        /// <param name="batchId">The batch Id to check</param>
        /// <returns>Whether the batch is valid</returns>
        public bool IsValid(long batchId)
        {
            // Unlike PushBatch, this check also counts rows without an account, so any Valid = 0
            // row of the batch makes the batch invalid.
            return Core.Database.RunScalar<int>("SELECT COUNT(*) FROM _as_DORDERA_NTSubmissionImportProcessed WHERE BatchId = @batchId AND Valid = 0;", new Dictionary<string, object>() { { "@batchId", batchId } }) == 0;
        }
    }
}
