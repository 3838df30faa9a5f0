/*
 * Base read service for units of measure stored in _etblUnits, returning all units, a filter
 * result or one unit by idUnits, each mapped to EvolutionUnitOfMeasure. Its methods are not
 * virtual, so subclasses cannot override these queries.
 */
using System;
using System.Collections.Generic;
using Lordenix.AData.Services;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Extensions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.UnitOfMeasure;

namespace EvolutionLibrary.Contracts.Services.UnitOfMeasure
{
	public abstract class BaseEvolutionUnitOfMeasureService : BaseEvolutionService, IEvolutionUnitOfMeasureService, IBaseService<EvolutionUnitOfMeasure>
	{
		public IEnumerable<EvolutionUnitOfMeasure> Get()
		{
			var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _etblUnits");
			return result.MapTo<EvolutionUnitOfMeasure>();
		}

		public IEnumerable<EvolutionUnitOfMeasure> Get(string filter)
		{
			// The filter text is passed to ADataFilterService with the _etblUnits table; failures
			// are wrapped in an EvolutionLibraryException keeping the original as inner exception.
			var filterService = new ADataFilterService();
			try
			{
				var result = filterService.GetResultByFilter(filter, "_etblUnits", EvolutionCoreProvider.CoreFetcher());
				return result.MapTo<EvolutionUnitOfMeasure>();
			}
			catch (Exception ex)
			{
				throw new EvolutionLibraryException("Error loading unit of measures", ex);
			}
		}

		public EvolutionUnitOfMeasure Get(long id)
		{
			var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM _etblUnits WHERE idUnits = @id", new Dictionary<string, object> { { "@id", id } });
			// No matching row throws a not-found exception rather than returning null.
			if (result.Rows.Count == 0)
			{
				throw new EvolutionLibraryNotFoundException("Unit of measure", id);
			}
			return result.Rows[0]?.MapTo<EvolutionUnitOfMeasure>();
		}
	}
}
