using Lordenix.AData.Services;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Extensions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.ItemGroup;
using System;
using System.Collections.Generic;
using System.Data;

namespace EvolutionLibrary.Contracts.Services.ItemGroup
{
	public abstract partial class BaseEvolutionItemGroupService : IEvolutionItemGroupService
	{
		/// <summary>
		/// Gets all records of the model
		/// </summary>
		/// <returns>Enumerable of the type of the model</returns>
		public IEnumerable<EvolutionItemGroup> Get()
		{
			// The table name is written out here rather than read from the model attribute, so a
			// rename has to be made in every query of this class.
			DataTable result = EvolutionCoreProvider.CoreFetcher().Database.FillTable($"SELECT * FROM GrpTbl");

			return result.MapTo<EvolutionItemGroup>();
		}

		/// <summary>
		/// Gets all records of the model using the given filter string
		/// </summary>
		/// <returns>Enumerable of the type of the model</returns>
		/// <param name="filter">The sql filter to use</param>
		public IEnumerable<EvolutionItemGroup> Get(string filter)
		{
			ADataFilterService filterService = new ADataFilterService();

			try
			{
				// Filter failures are wrapped the same way as in the other services, keeping the
				// original error as the inner exception.
				DataTable result = filterService.GetResultByFilter(filter, "GrpTbl", EvolutionCoreProvider.CoreFetcher());

				return result.MapTo<EvolutionItemGroup>();
			}
			catch (Exception ex)
			{
				throw new EvolutionLibraryException("Error loading item groups", ex);
			}
		}

		/// <summary>
		/// Gets one record of the model with the given id
		/// </summary>
		/// <returns>Type of the model</returns>
		/// <param name="id">The id of the id field in the database</param>
		/// <exception cref="EvolutionLibraryNotFoundException">Thrown when the given record id can not be found in the database</exception>
		public EvolutionItemGroup Get(long id)
		{
			// Filters on idGrpTbl, while the model attribute names the key IdgrpTbl.
			DataTable result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM GrpTbl WHERE idGrpTbl = @ID", new Dictionary<string, object>
			{
				{"@ID", id }
			});

			// No matching row raises a not-found error instead of returning null.
			if (result.Rows.Count < 1)
			{
				throw new EvolutionLibraryNotFoundException("Item group", id);
			}

			return result.Rows[0].MapTo<EvolutionItemGroup>();
		}
	}
}
