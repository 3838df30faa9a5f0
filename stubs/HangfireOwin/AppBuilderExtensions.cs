// Stand-in for Hangfire's OWIN extensions (Hangfire.AppBuilderExtensions in Hangfire.Core's net4x
// build, which needs the unserved Owin package). Only the two members the program calls:
// UseHangfireServer starts a real Hangfire BackgroundJobServer on the current job storage;
// UseHangfireDashboard is a plain stand-in that serves no dashboard.
using System.Threading;
using Owin;

namespace Hangfire
{
    public static class AppBuilderExtensions
    {
        /// <summary>
        /// Starts a background job server that processes the jobs of JobStorage.Current. When the
        /// host hands an OWIN "host.OnAppDisposing" token, the server stops with the host.
        /// </summary>
        public static IAppBuilder UseHangfireServer(this IAppBuilder builder)
        {
            var server = new BackgroundJobServer();
            if (builder.Properties != null
                && builder.Properties.TryGetValue("host.OnAppDisposing", out var disposing)
                && disposing is CancellationToken token)
            {
                token.Register(server.Dispose);
            }
            return builder;
        }

        /// <summary>
        /// No dashboard is served here; the builder is handed back unchanged.
        /// </summary>
        public static IAppBuilder UseHangfireDashboard(this IAppBuilder builder)
        {
            return builder;
        }
    }
}
