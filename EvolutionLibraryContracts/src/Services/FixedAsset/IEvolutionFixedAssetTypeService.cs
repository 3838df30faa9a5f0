/*
 * Fixed asset types with full create, update and delete on top of the reads; Update and Delete
 * identify the row by id.
 */
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.FixedAsset;

namespace EvolutionLibrary.Contracts.Services.FixedAsset
{
	public interface IEvolutionFixedAssetTypeService : IBaseService<EvolutionFixedAssetType>
	{
		EvolutionFixedAssetType Create(EvolutionFixedAssetType model);

		EvolutionFixedAssetType Update(long id, EvolutionFixedAssetType model);

		long Delete(long id);
	}
}
