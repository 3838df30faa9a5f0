/*
 * Base read service for transaction codes over the TrCodes table, offering all rows, a filtered
 * set and a single row by idTrCodes, each mapped to EvolutionTransactionCode. Unlike the tax rate,
 * unit, warehouse and workflow services here, it does not derive from BaseEvolutionService, so it
 * has no SaveUdfs. All three methods are virtual.
 */
using System;
using System.Collections.Generic;
using Lordenix.AData.Services;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Extensions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.TransactionCode;

namespace EvolutionLibrary.Contracts.Services.TransactionCode
{
	public abstract class BaseEvolutionTransactionCodeService : IEvolutionTransactionCodeService, IBaseService<EvolutionTransactionCode>
	{
		public virtual IEnumerable<EvolutionTransactionCode> Get()
		{
			var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM TrCodes");
			return result.MapTo<EvolutionTransactionCode>();
		}

		public virtual IEnumerable<EvolutionTransactionCode> Get(string filter)
		{
			var filterService = new ADataFilterService();
			try
			{
				var result = filterService.GetResultByFilter(filter, "TrCodes", EvolutionCoreProvider.CoreFetcher());
				return result.MapTo<EvolutionTransactionCode>();
			}
			catch (Exception ex)
			{
				throw new EvolutionLibraryException("Error loading transaction codes", ex);
			}
		}

		public virtual EvolutionTransactionCode Get(long id)
		{
			var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable("SELECT * FROM TrCodes WHERE idTrCodes = @ID", new Dictionary<string, object>
			{
				{"@ID", id}
			});
			// Fewer than one row means the id is unknown, which throws a not-found exception
			// naming the transaction code.
			if (result.Rows.Count < 1)
			{
				throw new EvolutionLibraryNotFoundException("Transaction code", id);
			}
			return result.Rows[0]?.MapTo<EvolutionTransactionCode>();
		}
	}
}
