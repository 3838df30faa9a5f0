using System;
using Lordenix;

namespace EvolutionLibrary.Contracts.Helpers
{
	/// <summary>
	/// Hands the library the core (and so the database) of the running application.
	/// </summary>
	public static class EvolutionCoreProvider
	{
		public static Func<LordenixCore> CoreFetcher { get; set; }
	}
}
