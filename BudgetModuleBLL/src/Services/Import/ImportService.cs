/*
 * Reads an uploaded Excel workbook into a DataSet, picks a handler for the import type, and tracks
 * progress on an ImportBatch record that is saved after each stage. The handler validates and
 * imports only the first worksheet. On failed validation, error messages can be written into an
 * extra column and saved as a new workbook. On success, the rows are imported and other imported
 * batches of the same type are marked closed. The service also opens template files and, by batch
 * id, the generated result files.
 */
using Lordenix;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Helpers.Import;
using BudgetModule.BLL.Models.Import;
using BudgetModule.BLL.Services.Import.Handler;
using BudgetModule.BLL.Structs.Excel;
using BudgetModule.BLL.Structs.Import;
using BudgetModuleModels.Enums;
using ExcelDataReader;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace BudgetModule.BLL.Services.Import
{
    public class ImportService
    {
        public ImportResult ImportFile(Stream file, string fileName, ImportType importType, long? scoaVersion = null)
        {
            var core = ModelCoreProviderHelper.CoreFetcher();
            // The extension is the text after the last dot, so a name without a dot yields the
            // whole name, which then gets the OpenXml reader.
            var converted = fileName.Split('.').Last();
            // The comparison ignores case, so only "xls" gets the binary reader; "xlsx" and any
            // other extension get the OpenXml reader.
            IExcelDataReader reader = string.Compare(converted.ToLower(), "xls", StringComparison.OrdinalIgnoreCase) == 0
                ? ExcelReaderFactory.CreateBinaryReader(file)
                : ExcelReaderFactory.CreateOpenXmlReader(file);
            DataSet result = reader.AsDataSet();
            var handler = ImportHandlerFactory.GetHandler(importType, core);
            
            var batch = new ImportBatch(core)
            {
                StartTime = DateTimeOffset.UtcNow,
                ImportType = importType,
                Status = ImportBatchStatus.Started,
                OriginalFileName = fileName
            };

            if (scoaVersion != null)
            {
                batch.ScoaVersion = (long)scoaVersion;
            }
            // The batch is saved before validation so that batch.ID exists for the handler's
            // Validate and Import calls.
            batch.Save(false);

            var validation = handler.Validate(result.Tables[0], batch.ID);
            batch.Status = ImportBatchStatus.Validated;
            batch.PassedValidation = validation.Success;
            batch.ValidationDoneTime = DateTimeOffset.UtcNow;

            batch.Save(false);

            // The method returns here without importing, leaving the batch Validated with
            // PassedValidation false; FileName stays empty when no file is generated.
            if (!validation.Success)
            {
                var newFileName = "";
                if (validation.GenerateFile)
                {
                    // Errors are added to the same table, so the generated workbook holds the
                    // uploaded rows plus an error column.
                    AddResultToDataTable(result.Tables[0], validation.Results, importType);
                    var columns = ExcelColumnHelper.GetColoumnLayout(importType);

                    var helper = new ExcelFileHelper();
                    newFileName = helper.GenerateExcelFile(result, columns, false);
                    batch.FileName = newFileName;
                    batch.Save(false);
                }
                return new ImportResult
                {
                    FileName = newFileName,
                    Success = false,
                    BatchId = batch.ID,
                    HasFile = validation.GenerateFile
                };
            }

            var importResult = handler.Import(result.Tables[0], batch.ID);

            batch.Status = ImportBatchStatus.Imported;
            batch.EndTime = DateTimeOffset.UtcNow;
            batch.Save(false);

            // This runs only after this batch is saved as Imported, and it excludes the batch's
            // own ID, so the newest imported batch of each type stays open.
            CloseOtherBatches(core, importType, batch.ID);
            
            importResult.BatchId = batch.ID;
            return importResult;
        }

        private void CloseOtherBatches(LordenixCore core, ImportType type, long batchId)
        {
            // Only the table name is joined into the SQL text; the type, status and id are passed
            // as parameters.
            core.Database.Run(
                @"
UPDATE " + new ImportBatch().TableName + @"
SET Closed = 1 
WHERE ImportType = @type
AND Status = @importedStatus
AND ID <> @batchId",
                new Dictionary<string, object>
                {
                    {"@type", (int) type},
                    {"@importedStatus", ImportBatchStatus.Imported},
                    {"@batchId", batchId}
                });
        }

        private void AddResultToDataTable(DataTable table, IEnumerable<ImportValidation> validations, ImportType type)
        {
            if (table.Columns.IndexOf(Columns.ERROR_COLUMN_NAME) == -1)
            {
                table.Columns.Add(Columns.ERROR_COLUMN_NAME, typeof(string));
            }
            // The heading row is the type's start-row constant minus 2. For example, a start row
            // of 5 puts the heading at table row 3. Types not listed use row 1.
            var row = 1;
            switch (type)
            {
                case ImportType.Actual:
                    row = Columns.START_ROW_ACTUALS - 2;
                    break;
                case ImportType.SDBIP:
                    row = Columns.START_ROW_ACCOUNTS - 2;
                    break;
                case ImportType.Budget:
                    row = Columns.START_ROW_BUDGETS - 2;
                    break;
            }


            table.Rows[row][Columns.ERROR_COLUMN_NAME] = Columns.ERROR_COLUMN_NAME;
            validations.ForEach(validation =>
            {
                // LineNumber is used directly as the DataTable row index, so it must count from
                // the table's first row.
                table.Rows[validation.LineNumber][Columns.ERROR_COLUMN_NAME] = validation.ErrorMessage;
            });
        }

        public FileStream GetFile(string fileName)
        {
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // The directory is resolved to a full path and ends with a separator. The later
            // StartsWith check therefore rejects names that resolve outside it, such as ones using
            // "..", and sibling folders that share its prefix.
            var templatesDirectory = Path.GetFullPath(Path.Combine(baseDirectory, "Upload//ImportTemplates//"));
            if (!templatesDirectory.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                templatesDirectory += Path.DirectorySeparatorChar;
            }
            var filePath = Path.GetFullPath(Path.Combine(baseDirectory, "Upload//ImportTemplates//" + fileName));
            if (!filePath.StartsWith(templatesDirectory, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("The requested file is not an import template.");
            }
            // The caller owns the returned stream and must dispose it.
            return File.OpenRead(filePath);
        }

        public ResultFile GetResultFile(long id)
        {
            var core = ModelCoreProviderHelper.CoreFetcher();
            var batch = new ImportBatch(core).LoadById(id);
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var filePath = Path.Combine(baseDirectory, "Upload//GeneratedFiles//" + batch.FileName);
            // The stream opens the generated workbook, but the returned name is the batch's
            // original upload name.
            var stream = File.OpenRead(filePath);
            return new ResultFile()
            {
                File = stream,
                FileName = batch.OriginalFileName
            };
        }
    }
}
