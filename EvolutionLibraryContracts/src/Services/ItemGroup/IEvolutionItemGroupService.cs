/*
 * Item groups can only be read: all, by filter string, or by id.
 */
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.ItemGroup;

namespace EvolutionLibrary.Contracts.Services.ItemGroup
{
	public interface IEvolutionItemGroupService : IBaseService<EvolutionItemGroup>
	{
	}
}
