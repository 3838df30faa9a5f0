/*
 * Numbered kinds of data a batch import can carry.
 */
namespace BudgetModuleModels.Enums
{
    public enum ImportType
    {
        SDBIP = 1,
        Budget = 2,
        Actual = 3,
        NTSubmission = 4
    }
}
