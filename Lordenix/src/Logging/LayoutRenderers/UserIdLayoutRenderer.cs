using System.Text;
using Lordenix.Helpers;
using NLog;
using NLog.LayoutRenderers;

namespace Lordenix.Logging.LayoutRenderers
{
    /// <summary>
    /// Registers ${lordenix-user-id}; appends nothing when there is no core or no current user.
    /// </summary>
    [LayoutRenderer("lordenix-user-id")]
    internal class UserIdLayoutRenderer : LayoutRenderer
    {
        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            builder.Append(ModelCoreProviderHelper.CoreFetcher?.Invoke()?.CurrentUser?.ID);
        }
    }
}
