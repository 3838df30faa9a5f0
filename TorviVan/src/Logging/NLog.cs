/*
 * Registers the application log view as an OData view keyed by ID.
 */
using TorviVan.OData;

namespace TorviVan.Logging
{
	public static class NLog
	{
		public static void RegisterODataViews()
		{
			ODataModelBuilderHelper.ConfigureView("as_vwApplicationLog", "ID");
		}
    }
}
