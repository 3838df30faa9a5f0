/*
 * Identifies one KPI actual by id and sequence, within a year and a start-to-end month range.
 */
namespace BudgetModule.BLL.Structs
{
    public struct KpiActualBase
    {
        public long KpiActualId { get; set; }
        public int Sequence { get; set; }
        public int YearId { get; set; }
        public int StartMonth { get; set; }
        public int EndMonth { get; set; }
    }
}
