/*
 * Units of measure can only be read: all, by filter string, or by id.
 */
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.UnitOfMeasure;

namespace EvolutionLibrary.Contracts.Services.UnitOfMeasure
{
	public interface IEvolutionUnitOfMeasureService : IBaseService<EvolutionUnitOfMeasure>
	{
	}
}
