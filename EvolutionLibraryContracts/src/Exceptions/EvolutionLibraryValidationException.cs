using System;

namespace EvolutionLibrary.Contracts.Exceptions
{
	/// <summary>
	/// A model failed the library's checks; Errors holds every message found.
	/// </summary>
	public class EvolutionLibraryValidationException : EvolutionLibraryException
	{
		public string[] Errors { get; }

		public EvolutionLibraryValidationException(params string[] errors)
			: base(string.Join(Environment.NewLine, errors ?? new string[0]))
		{
			Errors = errors ?? new string[0];
		}
	}
}
