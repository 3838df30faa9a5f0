using System;

namespace EvolutionLibrary.Contracts.Exceptions
{
	/// <summary>
	/// Base exception of the library; failures of the database or the SDK arrive as its inner
	/// exception.
	/// </summary>
	public class EvolutionLibraryException : Exception
	{
		public EvolutionLibraryException(string message) : base(message)
		{
		}

		public EvolutionLibraryException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
