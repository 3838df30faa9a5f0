/*
 * Builds Json.NET settings for data-aware objects. A property named Password, in any case, is
 * never written when it is declared on DataAwareObject or on a direct subclass. Reference loops
 * are skipped instead of raising an error.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Lordenix.Data.Serialization
{
	[ExcludeFromCodeCoverage]
	public static class JsonSerializationSettings
	{
		public static JsonSerializerSettings GetDataAwareSettings()
		{
			var r = new IgnorableSerializerContractResolver();

			r.Ignore(typeof(Lordenix.DataAwareObject.DataAwareObject),
				"Password");

			return new JsonSerializerSettings
			{
				ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
				ContractResolver = r
			};
		}
	}
}
