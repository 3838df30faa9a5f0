namespace EvolutionLibrary.Contracts.Models.ItemGroup
{
    /// <summary>
    /// Plain data holder; it has no table name or key, unlike the BaseEvolutionModel types.
    /// </summary>
    public class EvolutionItemGroup
    {
        public string IdGrpTbl { get; set; }

        public string StGroup { get; set; }

        public string Description { get; set; }
    }
}
