/*
 * Warehouses can only be read: all, by filter string, or by id.
 */
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.Warehouse;

namespace EvolutionLibrary.Contracts.Services.Warehouse
{
	public interface IEvolutionWarehouseService : IBaseService<EvolutionWarehouse>
	{
	}
}
