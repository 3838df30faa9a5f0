/*
 * Holds default segment key groups and evolution keys for a SCOA version, report category and
 * account type.
 */
namespace BudgetModule.BLL.Structs
{
    public struct ExportableCategoryDefault
    {
        public int SCOAVersion { get; set; }
        public string ReportCategory { get; set; }
        public string AccountType { get; set; }
        public string[][] SegmentKeys { get; set; }
        public long[] EvolutionKeys { get; set; }
    }
}
