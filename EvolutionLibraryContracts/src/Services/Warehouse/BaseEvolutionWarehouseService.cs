/*
 * Base read service for warehouses that takes its table name from a fresh EvolutionWarehouse
 * instance's TableName, so the queried table follows the model. It returns all warehouses, a
 * filter result, or one warehouse matched on WhseLink.
 */
using System;
using System.Collections.Generic;
using Lordenix.AData.Services;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Extensions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.Warehouse;

namespace EvolutionLibrary.Contracts.Services.Warehouse
{
	public abstract class BaseEvolutionWarehouseService : BaseEvolutionService, IEvolutionWarehouseService, IBaseService<EvolutionWarehouse>
	{
		public virtual IEnumerable<EvolutionWarehouse> Get()
		{
			// A new model is created on each call just to read TableName, which is interpolated
			// into the SQL text while the id in the single-row query stays a bound parameter.
			var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable($"SELECT * FROM {new EvolutionWarehouse().TableName}");
			return result.MapTo<EvolutionWarehouse>();
		}

		public virtual IEnumerable<EvolutionWarehouse> Get(string filter)
		{
			var filterService = new ADataFilterService();
			try
			{
				var result = filterService.GetResultByFilter(filter, new EvolutionWarehouse().TableName, EvolutionCoreProvider.CoreFetcher());
				return result.MapTo<EvolutionWarehouse>();
			}
			catch (Exception ex)
			{
				throw new EvolutionLibraryException("Error loading warehouses", ex);
			}
		}

		public virtual EvolutionWarehouse Get(long id)
		{
			var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable($"SELECT * FROM {new EvolutionWarehouse().TableName} WHERE WhseLink = @ID", new Dictionary<string, object>
			{
				{"@ID", id}
			});
			// An unknown WhseLink throws a not-found exception.
			if (result.Rows.Count < 1)
			{
				throw new EvolutionLibraryNotFoundException("Warehouse", id);
			}
			return result.Rows[0]?.MapTo<EvolutionWarehouse>();
		}
	}
}
