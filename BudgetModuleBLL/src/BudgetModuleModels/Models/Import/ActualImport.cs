/*
 * Holds one imported actuals row: an account name, year and month kept as text, credit and debit
 * amounts, an import status and its batch id. The parameterless constructor takes its core from
 * ModelCoreProviderHelper.CoreFetcher().
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using BudgetModule.BLL.Enums;

namespace BudgetModuleModels.Models.Import
{
    public class ActualImport : DataAwareObject
    {
        /// <inheritdoc />
        public ActualImport(LordenixCore Core) : base(Core)
        {
        }

        /// <inheritdoc />
        public ActualImport() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public ImportStatus Status { get; set; }

        public string AccountName { get; set; }

        public string Year { get; set; }

        public string Month { get; set; }

        public decimal Credit { get; set; }

        public decimal Debit { get; set; }

        public long ImportBatchId { get; set; }
    }
}
