/*
 * Holds default segment keys and evolution keys for one SCOA version.
 */
namespace BudgetModule.BLL.Structs
{
    public struct DefaultKeysModel
    {
        public int SCOAVersion { get; set; }
        public string[] SegmentKeys { get; set; }
        public long[] EvolutionKeys { get; set; }
    }
}
