using System.Text;
using Lordenix.Helpers;
using NLog;
using NLog.LayoutRenderers;

namespace Lordenix.Logging.LayoutRenderers
{
    /// <summary>
    /// Registers the ${lordenix-database-name} layout token; appends nothing when no core fetcher
    /// is set or it returns null.
    /// </summary>
    [LayoutRenderer("lordenix-database-name")]
    internal class DatabaseNameLayoutRenderer : LayoutRenderer
    {
        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            builder.Append(ModelCoreProviderHelper.CoreFetcher?.Invoke()?.Database.DatabaseName);
        }
    }
}
