/*
 * Repeats the key fields of KpiActualBase and adds an ActualExpenditure amount, since structs
 * cannot share a base type.
 */
namespace BudgetModule.BLL.Structs
{
    public struct KpiActualExpenditure
    {
        public long KpiActualId { get; set; }
        public int Sequence { get; set; }
        public int YearId { get; set; }
        public int StartMonth { get; set; }
        public int EndMonth { get; set; }
        public decimal ActualExpenditure { get; set; }
    }
}
