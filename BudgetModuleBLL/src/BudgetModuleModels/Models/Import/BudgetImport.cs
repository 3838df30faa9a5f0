/*
 * Holds one imported budget row for an account and year: a budget type, an amount for each
 * calendar month, an import status and a batch id. Like ActualImport, it derives from
 * DataAwareObject, and its parameterless constructor takes its core from
 * ModelCoreProviderHelper.CoreFetcher().
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using BudgetModule.BLL.Enums;

namespace BudgetModuleModels.Models.Import
{
    public class BudgetImport : DataAwareObject

    {
        /// <inheritdoc />
        public BudgetImport() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        /// <inheritdoc />
        public BudgetImport(LordenixCore core) : base(core)
        {
        }


        public ImportStatus Status { get; set; }

        public string AccountName { get; set; }

        public string Year { get; set; }

        public string BudgetType { get; set; }

        /// <summary>
        /// The twelve month amounts are separate properties from JanAmount to DecAmount, so code
        /// that reads a whole year must visit each one; no indexed or total form exists.
        /// </summary>
        public decimal JanAmount { get; set; }

        public decimal FebAmount { get; set; }

        public decimal MarAmount { get; set; }

        public decimal AprAmount { get; set; }

        public decimal MayAmount { get; set; }

        public decimal JunAmount { get; set; }

        public decimal JulAmount { get; set; }

        public decimal AugAmount { get; set; }

        public decimal SepAmount { get; set; }

        public decimal OctAmount { get; set; }

        public decimal NovAmount { get; set; }

        public decimal DecAmount { get; set; }

        public long ImportBatchId { get; set; }
    }
}
