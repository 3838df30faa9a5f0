/*
 * Customer operations beyond reading: create, update and delete of customers by id, reading
 * customer transactions by a filter string, and committing and allocating transactions, each of
 * the last two in single and batch form.
 */
using System.Collections.Generic;
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.Customer;
using EvolutionLibrary.Contracts.Structs.Customer;

namespace EvolutionLibrary.Contracts.Services.Customer
{
	public interface IEvolutionCustomerService : IBaseService<EvolutionCustomer>
	{
		EvolutionCustomer Create(EvolutionCustomer model);

		EvolutionCustomer Update(long id, EvolutionCustomer model);

		long Delete(long id);

		IEnumerable<EvolutionCustomerTransaction> GetCustomerTransactions(string filterString);

		IEnumerable<AllocationModel> AllocateTransactions(IEnumerable<AllocationModel> allocations);

		AllocationModel AllocateTransaction(AllocationModel allocation);

		EvolutionCustomerTransaction CommitCustomerTransaction(EvolutionCustomerTransaction transaction);

		IEnumerable<EvolutionCustomerTransaction> CommitCustomerTransactions(IEnumerable<EvolutionCustomerTransaction> transactions);

		/// <summary>
		/// Works on one transaction id and, like Delete, returns a long instead of a model.
		/// </summary>
		long ClearTransactionAllocations(long transactionId);
	}
}
