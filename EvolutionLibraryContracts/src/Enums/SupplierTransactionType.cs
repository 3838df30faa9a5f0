namespace EvolutionLibrary.Contracts.Enums.Supplier
{
	/// <summary>
	/// Kind of a supplier transaction, told by its ID column (OGrv, APTx, Rts, CBAP).
	/// </summary>
	public enum SupplierTransactionType
	{
		Unknown,
		OrderEntry,
		JournalEntry,
		CreditNote,
		CashbookBatch
	}
}
