/*
 * Base read service for tax rates that queries the TaxRate table directly or through
 * ADataFilterService and maps rows to EvolutionTaxRate. Subclasses also inherit SaveUdfs from
 * BaseEvolutionService.
 */
using System;
using System.Collections.Generic;
using Lordenix.AData.Services;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Extensions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.TaxRate;

namespace EvolutionLibrary.Contracts.Services.TaxRate
{
	public abstract class BaseEvolutionTaxRateService : BaseEvolutionService, IEvolutionTaxRateService, IBaseService<EvolutionTaxRate>
	{
		public IEnumerable<EvolutionTaxRate> Get()
		{
			var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM TaxRate");
			return result.MapTo<EvolutionTaxRate>();
		}

		public EvolutionTaxRate Get(long id)
		{
			// The id is bound as @id; an empty result throws a not-found exception instead of
			// returning null.
			var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM TaxRate WHERE idTaxRate = @id", new Dictionary<string, object> { { "@id", id } });
			if (result.Rows.Count == 0)
			{
				throw new EvolutionLibraryNotFoundException("Tax rate", id);
			}
			return result.Rows[0]?.MapTo<EvolutionTaxRate>();
		}

		public virtual IEnumerable<EvolutionTaxRate> Get(string filter)
		{
			// Filtering is delegated to ADataFilterService against the TaxRate table; any failure
			// there or in mapping is rethrown wrapped, with the cause as inner exception.
			var filterService = new ADataFilterService();
			try
			{
				var result = filterService.GetResultByFilter(filter, "TaxRate", EvolutionCoreProvider.CoreFetcher());
				return result.MapTo<EvolutionTaxRate>();
			}
			catch (Exception ex)
			{
				throw new EvolutionLibraryException("Error loading tax rates", ex);
			}
		}
	}
}
