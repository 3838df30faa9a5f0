/*
 * Suppliers: the reads plus create, update and delete by id, reading supplier transactions by a
 * filter string, and committing supplier transactions one at a time or as a batch that returns a
 * sequence of transactions.
 */
using System.Collections.Generic;
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.Supplier;

namespace EvolutionLibrary.Contracts.Services.Supplier
{
	public interface IEvolutionSupplierService : IBaseService<EvolutionSupplier>
	{
		EvolutionSupplier Create(EvolutionSupplier model);

		EvolutionSupplier Update(long id, EvolutionSupplier model);

		long Delete(long id);

		IEnumerable<EvolutionSupplierTransaction> GetSupplierTransactions(string filterString);

		IEnumerable<EvolutionSupplierTransaction> CommitSupplierTransactions(IEnumerable<EvolutionSupplierTransaction> transactions);

		EvolutionSupplierTransaction CommitSupplierTransaction(EvolutionSupplierTransaction transaction);
	}
}
