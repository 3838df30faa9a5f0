namespace EvolutionLibrary.Contracts.Enums.TransactionCode
{
	/// <summary>
	/// The module a transaction code belongs to (iModule of TrCodes), numbered as the address
	/// module: customers 0, suppliers 1, then the general ledger.
	/// </summary>
	public enum TransactionCodeType
	{
		Customer = 0,
		Supplier = 1,
		GeneralLedger = 2
	}
}
