/*
 * Numbered stages an import batch moves through, from Started to Pushed.
 */
namespace BudgetModuleModels.Enums
{
    public enum ImportBatchStatus
    {
        Started = 1,
        Validated = 2,
        Imported = 3,
        Pushed = 4
    }
}
