/*
 * Holds the assembly whose config file LogManager reads its settings from.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace Lordenix.Data.Logging
{
	[ExcludeFromCodeCoverage]
	public class LogManagerSettings
	{
		public Assembly Assembly { get; set; }
	}
}
