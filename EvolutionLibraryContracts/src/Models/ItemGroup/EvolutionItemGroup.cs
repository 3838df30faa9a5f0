using EvolutionLibrary.Contracts.Attributes;
using EvolutionLibrary.Contracts.Models.BaseClasses;

namespace EvolutionLibrary.Contracts.Models.ItemGroup
{
	/// <summary>
	/// Maps to GrpTbl keyed on IdgrpTbl. The class adds no members of its own, so only the base
	/// model fields are mapped.
	/// </summary>
	[EvoDBTableAttribute("GrpTbl", KeyFieldName = "IdgrpTbl", ParentTableName = null, SequenceFieldName = null)]
	public partial class EvolutionItemGroup : BaseEvolutionModel
	{
	}
}
