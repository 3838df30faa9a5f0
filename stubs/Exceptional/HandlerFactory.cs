// Stand-in for StackExchange.Exceptional (not served): the exceptions page that ExceptionsController
// hands its requests to. ".../info?guid=..." shows one stored error; any other path lists them all.
using System;
using System.Linq;
using System.Text;
using System.Web;

namespace StackExchange.Exceptional
{
    public class HandlerFactory : IHttpHandlerFactory
    {
        public IHttpHandler GetHandler(HttpContext context, string requestType, string url, string pathTranslated)
        {
            return new ErrorPage(url);
        }

        public void ReleaseHandler(IHttpHandler handler)
        { }

        private class ErrorPage : IHttpHandler
        {
            private readonly string path;

            public ErrorPage(string url)
            {
                path = new Uri(url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(url).AbsolutePath : url.Split('?')[0];
                path = path.TrimEnd('/');
            }

            public bool IsReusable => false;

            /// <summary>
            /// Only the list and the one-error page are served; the library's handler also answers
            /// actions such as deleting or protecting errors and serves its own scripts and styles,
            /// and any such path falls into the list here.
            /// </summary>
            public void ProcessRequest(HttpContext context)
            {
                var errors = ErrorStore.Default.GetAll();
                var html = new StringBuilder("<!DOCTYPE html><html><head><title>Exceptions</title></head><body>");
                if (path.EndsWith("/info", StringComparison.OrdinalIgnoreCase))
                {
                    var basePath = path.Substring(0, path.Length - "/info".Length);
                    var guid = context.Request.QueryString["guid"];
                    var error = errors.FirstOrDefault(e => string.Equals(e.GUID.ToString(), guid, StringComparison.OrdinalIgnoreCase));
                    if (error == null)
                    {
                        context.Response.StatusCode = 404;
                        html.Append("<h1>Error not found</h1>");
                    }
                    else
                    {
                        html.Append("<h1>").Append(Encode(error.Type)).Append(": ").Append(Encode(error.Message)).Append("</h1><table>");
                        Row(html, "Application", error.ApplicationName);
                        Row(html, "Machine", error.MachineName);
                        Row(html, "Time (UTC)", error.CreationDate.ToString("u"));
                        Row(html, "Duplicates", error.DuplicateCount.ToString());
                        Row(html, "Url", error.HTTPMethod + " " + error.Host + error.Url);
                        Row(html, "IP address", error.IPAddress);
                        Row(html, "Source", error.Source);
                        foreach (var item in error.CustomData)
                            Row(html, item.Key, item.Value);
                        html.Append("</table><pre>").Append(Encode(error.Detail)).Append("</pre>");
                    }
                    html.Append("<p><a href=\"").Append(Encode(basePath)).Append("\">All exceptions</a></p>");
                }
                else
                {
                    html.Append("<h1>").Append(errors.Count).Append(" exceptions</h1><table><tr><th>Time (UTC)</th><th>Type</th><th>Message</th><th>Url</th><th>Duplicates</th></tr>");
                    foreach (var error in errors)
                    {
                        html.Append("<tr><td>").Append(error.CreationDate.ToString("u")).Append("</td><td>").Append(Encode(error.Type))
                            .Append("</td><td><a href=\"").Append(Encode(path + "/info?guid=" + error.GUID)).Append("\">").Append(Encode(error.Message)).Append("</a>")
                            .Append("</td><td>").Append(Encode(error.Url)).Append("</td><td>").Append(error.DuplicateCount).Append("</td></tr>");
                    }
                    html.Append("</table>");
                }
                html.Append("</body></html>");
                context.Response.ContentType = "text/html";
                context.Response.Write(html.ToString());
            }

            private static void Row(StringBuilder html, string name, string value)
            {
                html.Append("<tr><th>").Append(Encode(name)).Append("</th><td>").Append(Encode(value)).Append("</td></tr>");
            }

            private static string Encode(string value) => HttpUtility.HtmlEncode(value ?? "");
        }
    }
}
