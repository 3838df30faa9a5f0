/*
 * Read-only access to fixed asset locations: all, by filter string, or by id.
 */
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.FixedAsset;

namespace EvolutionLibrary.Contracts.Services.FixedAsset
{
	public interface IEvolutionFixedAssetLocationService : IBaseService<EvolutionFixedAssetLocation>
	{
	}
}
