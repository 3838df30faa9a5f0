using Lordenix.AData.Services;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Extensions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.StockItem;
using System;
using System.Collections.Generic;
using System.Data;

namespace EvolutionLibrary.Contracts.Services.StockItem
{
	/// <summary>
	/// Create, Update and Delete are left to subclasses. The read methods here go through the
	/// _as_LinkedStock view, not the CI_Item table named on the model.
	/// </summary>
	public abstract class BaseEvolutionStockItemService : BaseEvolutionService, IEvolutionStockItemService
	{
		/// <summary>
		/// Deletes the record with the given id
		/// </summary>
		/// <param name="id"></param>
		/// <returns>returns the record id if successful</returns>
		public abstract long Delete(long id);

		/// <summary>
		/// Creates a backend record based on the given model
		/// </summary>
		/// <param name="model">Type of the model</param>
		/// <returns>Type of the model</returns>
		public abstract EvolutionStockItem Create(EvolutionStockItem model);

		/// <summary>
		/// Updates the backend record of the given id with the given model
		/// </summary>
		/// <param name="id">The id of the id field in the database</param>
		/// <param name="model">Type of the model</param>
		/// <returns>Type of the model</returns>
		public abstract EvolutionStockItem Update(long id, EvolutionStockItem model);

		/// <summary>
		/// Gets all records of the model
		/// </summary>
		/// <returns>Enumerable of the type of the model</returns>
		public virtual IEnumerable<EvolutionStockItem> Get()
		{
			// Reads from the _as_LinkedStock view, so a returned row holds whatever columns that
			// view exposes.
			DataTable result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _as_LinkedStock");

			return result.MapTo<EvolutionStockItem>();
		}

		/// <summary>
		/// Gets all records of the model using the given filter string
		/// </summary>
		/// <returns>Enumerable of the type of the model</returns>
		/// <param name="filter">The sql filter to use</param>
		public virtual IEnumerable<EvolutionStockItem> Get(string filter)
		{
			ADataFilterService filterService = new ADataFilterService();

			try
			{
				// Filtering runs against the same view as the unfiltered Get, so both return the
				// same column set.
				DataTable result = filterService.GetResultByFilter(filter, "_as_LinkedStock", EvolutionCoreProvider.CoreFetcher());

				return result.MapTo<EvolutionStockItem>();
			}
			catch (Exception ex)
			{
				throw new EvolutionLibraryException("Error loading stock items", ex);
			}
		}

		/// <summary>
		/// Gets one record of the model with the given id
		/// </summary>
		/// <returns>Type of the model</returns>
		/// <param name="id">The id of the id field in the database</param>
		/// <exception cref="EvolutionLibraryNotFoundException">Thrown when the given record id can not be found in the database</exception>
		public virtual EvolutionStockItem Get(long id)
		{
			// The id is matched against StockLink in the view, not against idStock.
			DataTable result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _as_LinkedStock WHERE StockLink = @ID", new Dictionary<string, object>
			{
				{"@ID", id }
			});

			// No matching row raises a not-found error instead of returning null.
			if (result.Rows.Count < 1)
			{
				throw new EvolutionLibraryNotFoundException("Stock Item", id);
			}

			return result.Rows[0].MapTo<EvolutionStockItem>();
		}
	}
}
