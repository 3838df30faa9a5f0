namespace EvolutionLibrary.Contracts.Enums.Udf
{
	/// <summary>
	/// The iFieldType of _rtblUserDict; the ordinal is the stored value, String is 0 and Lookup 5.
	/// </summary>
	public enum UdfValueType
	{
		String,
		Integer,
		Decimals,
		Date,
		Boolean,
		Lookup
	}
}
