/*
 * Fixed asset access: the three reads plus Update, which takes the row id and the model.
 */
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.FixedAsset;

namespace EvolutionLibrary.Contracts.Services.FixedAsset
{
	public interface IEvolutionFixedAssetService : IBaseService<EvolutionFixedAsset>
	{
		EvolutionFixedAsset Update(long id, EvolutionFixedAsset model);
	}
}
