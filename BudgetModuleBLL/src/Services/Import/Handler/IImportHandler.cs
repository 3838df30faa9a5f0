/*
 * Contract for handlers that validate and import a DataTable into a numbered batch, check it for
 * existing data, update statuses and push it.
 */
using System.Data;
using BudgetModule.BLL.Structs.Import;

namespace BudgetModule.BLL.Services.Import.Handler
{
    public interface IImportHandler
    {
        ImportResult Import(DataTable table, long batchId);
        ValidationResult Validate(DataTable table, long batchId);
        int PushBatch(long batchId, bool overwrite);
        bool HasAlreadyExist(long batchId);
        void UpdateStatusses(long batchId);
    }
}
