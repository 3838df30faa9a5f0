using System.Text;
using Lordenix.Helpers;
using NLog;
using NLog.LayoutRenderers;

namespace Lordenix.Logging.LayoutRenderers
{
    /// <summary>
    /// Registers ${lordenix-user-name}; appends nothing when there is no core or no current user.
    /// </summary>
    [LayoutRenderer("lordenix-user-name")]
    internal class UserNameLayoutRenderer : LayoutRenderer
    {
        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            builder.Append(ModelCoreProviderHelper.CoreFetcher?.Invoke()?.CurrentUser?.DisplayName);
        }
    }
}
