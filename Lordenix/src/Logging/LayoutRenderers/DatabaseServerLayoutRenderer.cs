using System.Text;
using Lordenix.Helpers;
using NLog;
using NLog.LayoutRenderers;

namespace Lordenix.Logging.LayoutRenderers
{
    /// <summary>
    /// Registers ${lordenix-database-server}; appends nothing when no core fetcher is set or it
    /// returns null.
    /// </summary>
    [LayoutRenderer("lordenix-database-server")]
    internal class DatabaseServerLayoutRenderer : LayoutRenderer
    {
        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            builder.Append(ModelCoreProviderHelper.CoreFetcher?.Invoke()?.Database.Connection.Server);
        }
    }
}
