// Stand-in for System.Web.Http.Cors (Microsoft.AspNet.WebApi.Cors, not served): the CORS policy that
// [EnableCors] on controllers and config.EnableCors(policy) name, with only the members the program calls.
using System;
using System.Linq;

namespace System.Web.Http.Cors
{
    /// <summary>
    /// A CORS policy: comma-separated origins, request headers, methods, and headers exposed to the
    /// browser; "*" allows any.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public class EnableCorsAttribute : Attribute
    {
        public EnableCorsAttribute(string origins, string headers, string methods)
            : this(origins, headers, methods, null)
        { }

        public EnableCorsAttribute(string origins, string headers, string methods, string exposedHeaders)
        {
            Origins = Split(origins);
            Headers = Split(headers);
            Methods = Split(methods);
            ExposedHeaders = Split(exposedHeaders);
        }

        internal string[] Origins { get; }
        internal string[] Headers { get; }
        internal string[] Methods { get; }
        internal string[] ExposedHeaders { get; }

        internal bool AllowsOrigin(string origin) => Allows(Origins, origin);
        internal bool AllowsMethod(string method) => Allows(Methods, method);
        internal bool AllowsHeader(string header) => Allows(Headers, header);

        static bool Allows(string[] allowed, string value) =>
            allowed.Contains("*") || allowed.Contains(value, StringComparer.OrdinalIgnoreCase);

        static string[] Split(string values) =>
            (values ?? "").Split(',').Select(v => v.Trim()).Where(v => v.Length > 0).ToArray();
    }
}
