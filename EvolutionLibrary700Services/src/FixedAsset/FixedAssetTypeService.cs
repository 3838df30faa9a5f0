/*
 * Inherits every member of the base fixed asset type service unchanged.
 */
namespace EvolutionLibrary._7._00.Services.FixedAsset
{
    using EvolutionLibrary.Contracts.Services.FixedAsset;

    public class FixedAssetTypeService : BaseEvolutionFixedAssetTypeService
    {
    }
}
