// Stand-in for the OWIN host for System.Web (the package Microsoft.Owin.Host.SystemWeb, not served by
// NuGet): an IHttpModule that, once per application, finds the OWIN startup class by convention (a
// class named Startup with a Configuration(IAppBuilder) method in the web application's assembly,
// preferring <assembly name>.Startup) and calls Configuration with an AppBuilder. The builder's
// "host.OnAppDisposing" token is cancelled when the application's domain unloads. Middleware
// registered with Use is not run for requests. Registered in Web.config, system.web/httpModules.
using System;
using System.Linq;
using System.Threading;
using System.Web;

namespace Owin.Host
{
    public class OwinHttpModule : IHttpModule
    {
        static int started;

        public void Init(HttpApplication context)
        {
            if (Interlocked.Exchange(ref started, 1) == 1)
                return;

            // The runtime type is the ASP.NET-generated subclass of the global application class,
            // so BaseType's assembly is the web application's own.
            var webAssembly = context.GetType().BaseType.Assembly;
            var startup = webAssembly.GetTypes()
                .Where(t => t.Name == "Startup" && t.GetMethod("Configuration", new[] { typeof(IAppBuilder) }) != null)
                .OrderBy(t => t.Namespace == webAssembly.GetName().Name ? 0 : 1)
                .FirstOrDefault();
            if (startup == null)
                throw new EntryPointNotFoundException("No class named Startup with a Configuration(IAppBuilder) method in " + webAssembly.FullName);

            var disposing = new CancellationTokenSource();
            AppDomain.CurrentDomain.DomainUnload += (sender, e) => disposing.Cancel();
            var builder = new AppBuilder();
            builder.Properties["host.OnAppDisposing"] = disposing.Token;

            var configuration = startup.GetMethod("Configuration", new[] { typeof(IAppBuilder) });
            configuration.Invoke(configuration.IsStatic ? null : Activator.CreateInstance(startup), new object[] { builder });
        }

        public void Dispose()
        {
        }
    }
}
