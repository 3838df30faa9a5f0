/*
 * Tax rates can only be read: all, by filter string, or by id.
 */
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.TaxRate;

namespace EvolutionLibrary.Contracts.Services.TaxRate
{
	public interface IEvolutionTaxRateService : IBaseService<EvolutionTaxRate>
	{
	}
}
