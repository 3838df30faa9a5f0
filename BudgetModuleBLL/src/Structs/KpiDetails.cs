/*
 * Carries one KPI actual for a period: its sequence, name, target and achieved text, budget and
 * cost amounts, and own and panel ratings with their flags and a comment.
 */
namespace BudgetModule.BLL.Structs
{
    public struct KpiDetails
    {
        public long ActualId { get; set; }
        /// <summary>
        /// Sequence is a short here but an int in KpiActualBase and its related structs, so copying
        /// between them needs an explicit cast.
        /// </summary>
        public short Sequence { get; set; }
        public string Name { get; set; }
        public string Target { get; set; }
        public string ActualAchieved { get; set; }
        public decimal ActualBudget { get; set; }
        public decimal ActualCost { get; set; }
        public float OwnRating { get; set; }
        public float PanelRating { get; set; }
        public bool OwnRatingGiven { get; set; }
        public bool PanelRatingCompleted { get; set; }
        public string Comment { get; set; }
    }
}
