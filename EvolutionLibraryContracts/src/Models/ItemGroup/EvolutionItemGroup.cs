using EvolutionLibrary.Contracts.Attributes;
using EvolutionLibrary.Contracts.Models.BaseClasses;

namespace EvolutionLibrary.Contracts.Models.ItemGroup
{
	/// <summary>
	/// Maps to GrpTbl keyed on IdgrpTbl; its columns stand in EvolutionItemGroup.GrpTblColumns.cs.
	/// </summary>
	[EvoDBTableAttribute("GrpTbl", KeyFieldName = "IdgrpTbl", ParentTableName = null, SequenceFieldName = null)]
	public partial class EvolutionItemGroup : BaseEvolutionModel
	{
	}
}
