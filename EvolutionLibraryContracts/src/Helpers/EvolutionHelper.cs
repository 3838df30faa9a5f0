using System;

namespace EvolutionLibrary.Contracts.Helpers
{
	public static class EvolutionHelper
	{
		/// <summary>
		/// The Evolution version of the current database, read from the Ver_App value in
		/// _etblsystem, for example "7.20.1" gives 7.20.1.
		/// </summary>
		public static Version GetCurrentVersion()
		{
			var version = EvolutionCoreProvider.CoreFetcher().Database.RunScalar<string>("SELECT cValue FROM _etblsystem WHERE cIdentity = 'Ver_App'");
			return Version.Parse(version);
		}
	}
}
