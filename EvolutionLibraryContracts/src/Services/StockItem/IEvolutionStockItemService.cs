/*
 * Stock items: the three reads plus Create, Update by id, and Delete by id, which returns a long.
 */
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.StockItem;

namespace EvolutionLibrary.Contracts.Services.StockItem
{
	public interface IEvolutionStockItemService : IBaseService<EvolutionStockItem>
	{
		EvolutionStockItem Create(EvolutionStockItem model);

		EvolutionStockItem Update(long id, EvolutionStockItem model);

		long Delete(long id);
	}
}
