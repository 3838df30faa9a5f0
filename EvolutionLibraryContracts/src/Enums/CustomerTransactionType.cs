namespace EvolutionLibrary.Contracts.Enums.Customer
{
	/// <summary>
	/// Kind of a customer transaction, told by its ID column (OInv, ARTx, Crn, CBAR).
	/// </summary>
	public enum CustomerTransactionType
	{
		Unknown,
		SalesInvoice,
		JournalEntry,
		CreditNote,
		CashbookBatch
	}
}
