/*
 * Pushes, checks and closes import batches. The batch's ImportType selects a handler from
 * ImportHandlerFactory. PushBatch and HasAlreadyExists both load the batch, have that handler
 * refresh line statuses, and then delegate to it. GetBatchLines reads the import type with a
 * scalar query and picks that type's line table. CloseBatch sets the Closed flag that PushBatch
 * checks first, so a closed batch can no longer be pushed.
 */
using Lordenix;
using ElriDex.Helpers;
using ElriDex.Models;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Models.Import;
using BudgetModule.BLL.Services.Import.Handler;
using BudgetModuleModels.Models.Import;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace BudgetModule.BLL.Services.Import
{
    public class ImportBatchService : BaseController<ImportBatch>
    {
        public ImportBatchService(LordenixCore core) : base(core) { }

		/// <summary>
		/// Closed or already pushed batches get a failed result carrying 0. Otherwise statuses are
		/// refreshed before the push, so the handler works on current line states, and the
		/// handler's integer result is returned.
		/// </summary>
		public ActionResult<int> PushBatch(long batchId, bool overwrite)
		{
			var batch = new ImportBatch(Core);
			batch.Load(batchId);

			//Nothing should happen is batch has been closed.
			if (batch.Closed)
			{
				return ActionResultHelpers.ReturnFailedMessage(0, "Batch has been closed.");
			}

			if(batch.Status == BudgetModuleModels.Enums.ImportBatchStatus.Pushed)
			{
				return ActionResultHelpers.ReturnFailedMessage(0, "Batch has already been pushed.");
			}

			var handler = ImportHandlerFactory.GetHandler(batch.ImportType, Core);
			handler.UpdateStatusses(batchId);
			var i = handler.PushBatch(batchId, overwrite);

			// The batch is marked Pushed only after the handler returns, so a second call is
			// refused by the Pushed check above.
			batch.Status = BudgetModuleModels.Enums.ImportBatchStatus.Pushed;
			batch.Save(false);

			return ActionResultHelpers.ReturnValid(i);
		}

		/// <summary>
		/// Unlike PushBatch, this checks neither Closed nor Pushed. It refreshes statuses and
		/// returns the handler's answer wrapped as valid.
		/// </summary>
		public ActionResult<bool> HasAlreadyExists(long batchId)
		{
			var batch = new ImportBatch(Core);
			batch.Load(batchId);
			var handler = ImportHandlerFactory.GetHandler(batch.ImportType, Core);
			handler.UpdateStatusses(batchId);
			return ActionResultHelpers.ReturnValid(handler.HasAlreadyExist(batchId));
		}

		public async Task<DataTable> GetBatchLines(long batchId)
		{
			var parameters = new Dictionary<string, object>
			{
				{ "@importBatchId", batchId }
			};
			var importType = (BudgetModuleModels.Enums.ImportType)Core.Database.RunScalar<int>($@"SELECT TOP 1 ImportType FROM {new ImportBatch().TableName} WHERE id = @importBatchId", parameters);
			var tableName = "";

			// SDBIP lines are read from AccountExtensionImport's table, Budget lines from
			// BudgetImport's table, and NTSubmission lines from a fixed table name.
			switch (importType)
			{
				case BudgetModuleModels.Enums.ImportType.SDBIP:
					tableName = new AccountExtensionImport(Core).TableName;
					break;
				case BudgetModuleModels.Enums.ImportType.Budget:
					tableName = new BudgetImport(Core).TableName;
					break;
                case BudgetModuleModels.Enums.ImportType.NTSubmission:
                    tableName = "_as_DORDERA_NTSubmissionImport";
                    break;
			}

			var sql = $@"SELECT * FROM {tableName} WHERE ImportBatchId = @importBatchId";
			return await Core.Database.FillTableAsync(sql, parameters);
		}

		public async Task CloseBatch(long batchId)
		{
			// The flag is written with direct SQL rather than through the model's Save.
			await Core.Database.RunAsync($@"UPDATE {new ImportBatch().TableName} SET CLOSED = 1 WHERE ID = @id", new Dictionary<string, object>
			{
				{ "@id", batchId }
			});
		}
    }
}
