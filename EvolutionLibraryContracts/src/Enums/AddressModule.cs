namespace EvolutionLibrary.Contracts.Enums.DeliveryAddress
{
	/// <summary>
	/// The iDCModule of _etblDelAddress: the ledger the owning account belongs to (1 is the
	/// supplier side, as the supplier delete procedure reads it).
	/// </summary>
	public enum AddressModule
	{
		Customer = 0,
		Supplier = 1
	}
}
