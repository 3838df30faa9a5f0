/*
 * Holds the id of a risk to cancel and the reason given.
 */
namespace BudgetModule.BLL.Structs.PMS
{
    public struct CancelRisk
    {
        public string CancelReason { get; set; }
        public long RiskId { get; set; }
    }
}
