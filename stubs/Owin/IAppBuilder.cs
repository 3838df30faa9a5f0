// Stand-in for the Owin package (not served by NuGet): the IAppBuilder interface that the
// program's schedule initializers receive and hand on to Hangfire's OWIN extensions.
// Members: those that Hangfire's UseHangfireServer/UseHangfireDashboard call on the builder.
using System;
using System.Collections.Generic;

namespace Owin
{
    public interface IAppBuilder
    {
        IDictionary<string, object> Properties { get; }

        IAppBuilder Use(object middleware, params object[] args);

        object Build(Type returnType);

        IAppBuilder New();
    }
}
