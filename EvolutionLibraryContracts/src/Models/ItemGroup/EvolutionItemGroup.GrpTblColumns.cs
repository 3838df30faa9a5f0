using System.Collections.Generic;

namespace EvolutionLibrary.Contracts.Models.ItemGroup
{
    /// <summary>
    /// The columns of GrpTbl, with the table name and key the base model asks for.
    /// </summary>
    public partial class EvolutionItemGroup
    {
        public override string TableName => "GrpTbl";

        public override Dictionary<string, object> PrimaryKeys => new Dictionary<string, object> { { "idGrpTbl", IdGrpTbl } };

        public string IdGrpTbl { get; set; }

        public string StGroup { get; set; }

        public string Description { get; set; }
    }
}
