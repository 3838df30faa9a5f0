// Stand-in for Microsoft.Owin's app builder (Owin.Builder.AppBuilder in the package Microsoft.Owin,
// not served by NuGet): the IAppBuilder that the OWIN host for System.Web (OwinHttpModule.cs) hands to
// the application's Startup.Configuration. Holds the host's properties, registers middleware and
// chains it into an OWIN application function.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Owin.Host
{
    using AppFunc = Func<IDictionary<string, object>, Task>;

    public class AppBuilder : IAppBuilder
    {
        readonly List<Tuple<object, object[]>> middleware = new List<Tuple<object, object[]>>();

        public AppBuilder() : this(new Dictionary<string, object>())
        {
        }

        AppBuilder(IDictionary<string, object> properties)
        {
            Properties = properties;
        }

        public IDictionary<string, object> Properties { get; }

        /// <summary>
        /// Registers a middleware: a Func&lt;AppFunc, AppFunc&gt;, or a type built with the next
        /// application function and args, whose Invoke(environment) handles the request.
        /// </summary>
        public IAppBuilder Use(object middleware, params object[] args)
        {
            this.middleware.Add(Tuple.Create(middleware, args));
            return this;
        }

        /// <summary>
        /// Chains the registered middleware, the first registered outermost, ending in a 404 answer,
        /// and returns the OWIN application function (Func&lt;IDictionary&lt;string, object&gt;, Task&gt;).
        /// </summary>
        public object Build(Type returnType)
        {
            if (returnType != typeof(AppFunc) && returnType != typeof(object))
                throw new NotSupportedException("Only the OWIN application function can be built, not " + returnType);
            AppFunc app = env => { env["owin.ResponseStatusCode"] = 404; return Task.FromResult(0); };
            foreach (var entry in Enumerable.Reverse(middleware))
            {
                if (entry.Item1 is Func<AppFunc, AppFunc> wrap)
                {
                    app = wrap(app);
                }
                else if (entry.Item1 is Type type)
                {
                    var instance = Activator.CreateInstance(type, new object[] { app }.Concat(entry.Item2).ToArray());
                    app = (AppFunc)Delegate.CreateDelegate(typeof(AppFunc), instance, "Invoke");
                }
                else
                {
                    throw new NotSupportedException("Unsupported middleware: " + entry.Item1);
                }
            }
            return app;
        }

        /// <summary>A new, empty builder sharing this builder's properties.</summary>
        public IAppBuilder New()
        {
            return new AppBuilder(Properties);
        }
    }
}
