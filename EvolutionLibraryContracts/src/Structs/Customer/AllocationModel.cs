/*
 * Pairs two transaction ids with a decimal amount as a mutable value type.
 */
namespace EvolutionLibrary.Contracts.Structs.Customer
{
	public struct AllocationModel
	{
		public long IdTransactionA { get; set; }
		public long IdTransactionB { get; set; }
		public decimal Amount { get; set; }
	}
}
