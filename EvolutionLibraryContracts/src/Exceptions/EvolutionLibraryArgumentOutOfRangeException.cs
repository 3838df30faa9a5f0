using System;

namespace EvolutionLibrary.Contracts.Exceptions
{
	/// <summary>
	/// An argument the library rejects; ParamName and ActualValue tell which one and why.
	/// </summary>
	public class EvolutionLibraryArgumentOutOfRangeException : ArgumentOutOfRangeException
	{
		public EvolutionLibraryArgumentOutOfRangeException(string paramName) : base(paramName)
		{
		}

		public EvolutionLibraryArgumentOutOfRangeException(string paramName, string message) : base(paramName, message)
		{
		}

		public EvolutionLibraryArgumentOutOfRangeException(string paramName, object actualValue, string message) : base(paramName, actualValue, message)
		{
		}
	}
}
