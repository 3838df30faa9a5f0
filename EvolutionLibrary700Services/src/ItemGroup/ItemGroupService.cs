/*
 * Inherits every member of the base item group service unchanged.
 */
namespace EvolutionLibrary._7._00.Services.ItemGroup
{
    using EvolutionLibrary.Contracts.Services.ItemGroup;

    public class ItemGroupService : BaseEvolutionItemGroupService
    {
    }
}
