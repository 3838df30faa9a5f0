// Stand-in for IIS: a short ASP.NET host. An HttpListener on 127.0.0.1:<port> hands each request to
// ASP.NET (ApplicationHost.CreateApplicationHost + HttpRuntime.ProcessRequest) for the site folder
// (Global.asax, Web.config, bin/). Usage: mono Host.exe <port> <site folder>
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace Host
{
    public static class Program
    {
        static SiteHost site;

        public static void Main(string[] args)
        {
            var port = int.Parse(args[0]);
            var folder = Path.GetFullPath(args[1]);
            // The site's app domain loads SiteHost from its own bin/.
            var bin = Path.Combine(folder, "bin", Path.GetFileName(typeof(Program).Assembly.Location));
            Directory.CreateDirectory(Path.GetDirectoryName(bin));
            File.Copy(typeof(Program).Assembly.Location, bin, true);

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Serving " + folder + " on http://127.0.0.1:" + port + "/");
            while (true)
            {
                var context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Serve(context, folder));
            }
        }

        static void Serve(HttpListenerContext context, string folder)
        {
            try
            {
                Answer(context, folder);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                try { context.Response.StatusCode = 500; context.Response.Close(); } catch { }
            }
        }

        static void Answer(HttpListenerContext context, string folder)
        {
            var request = context.Request;
            var body = new MemoryStream();
            // The whole request body is read into memory and handed to ASP.NET as preloaded, so a
            // handler never reads it from the network as it can under IIS.
            request.InputStream.CopyTo(body);
            var headers = request.Headers.AllKeys.Select(k => new[] { k, request.Headers[k] }).ToArray();
            Func<Reply> process = () => GetSite(folder).Process(request.HttpMethod, Uri.UnescapeDataString(request.Url.AbsolutePath),
                request.Url.Query.TrimStart('?'), headers, body.ToArray(), request.RemoteEndPoint.Address.ToString(), request.Url.Host, request.LocalEndPoint.Port);
            Reply reply;
            try
            {
                reply = process();
            }
            catch (AppDomainUnloadedException)
            {
                // The application unloaded itself (e.g. after a change or a failed start): start it again.
                site = null;
                reply = process();
            }
            var response = context.Response;
            response.StatusCode = reply.Status;
            foreach (var header in reply.Headers)
            {
                if (header[0] == "Content-Length" || header[0] == "Transfer-Encoding") continue;
                if (header[0] == "Content-Type") response.ContentType = header[1];
                else if (header[0] == "Location") response.RedirectLocation = header[1];
                else response.Headers.Add(header[0], header[1]);
            }
            // The reply is written in one piece, with its own length, only after ASP.NET has ended
            // the request, so a response is never streamed or chunked to the client as IIS can do.
            response.ContentLength64 = reply.Body.Length;
            response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
            response.Close();
        }

        static SiteHost GetSite(string folder)
        {
            lock (typeof(Program))
                return site ?? (site = (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", folder));
        }
    }

    [Serializable]
    public class Reply
    {
        public int Status = 200;
        public System.Collections.Generic.List<string[]> Headers = new System.Collections.Generic.List<string[]>();
        public byte[] Body;
    }

    /// <summary>Lives in the site's app domain and runs one request there.</summary>
    public class SiteHost : MarshalByRefObject
    {
        public override object InitializeLifetimeService() => null;

        public Reply Process(string verb, string path, string query, string[][] headers, byte[] body, string remoteAddress, string serverName, int port)
        {
            var reply = new Reply();
            var output = new MemoryStream();
            var worker = new WorkerRequest(path.TrimStart('/'), query, verb, headers, body, remoteAddress, serverName, port, reply, output);
            HttpRuntime.ProcessRequest(worker);
            worker.Done.WaitOne();
            reply.Body = output.ToArray();
            return reply;
        }
    }

    /// <summary>Passes verb, headers and body to ASP.NET and takes its status, headers and body back.</summary>
    public class WorkerRequest : SimpleWorkerRequest
    {
        readonly string verb, path, remoteAddress, serverName;
        readonly int port;
        readonly string[][] headers;
        readonly byte[] body;
        readonly Reply reply;
        readonly MemoryStream output;
        public readonly ManualResetEvent Done = new ManualResetEvent(false);

        public WorkerRequest(string page, string query, string verb, string[][] headers, byte[] body, string remoteAddress, string serverName, int port, Reply reply, MemoryStream output)
            : base(page, query, TextWriter.Null)
        {
            this.path = "/" + page; this.verb = verb; this.headers = headers; this.body = body;
            this.remoteAddress = remoteAddress; this.serverName = serverName; this.port = port; this.reply = reply; this.output = output;
        }

        string Header(string name) => headers.FirstOrDefault(h => string.Equals(h[0], name, StringComparison.OrdinalIgnoreCase))?[1];

        public override string GetHttpVerbName() => verb;
        public override string GetUriPath() => path;
        public override string GetFilePath() => path;
        /// <summary>
        /// Path info is always empty, so in a URL such as /page.aspx/extra the whole path is taken
        /// as the file path, where IIS would split off /extra as path info.
        /// </summary>
        public override string GetPathInfo() => "";
        public override string GetRemoteAddress() => remoteAddress;
        public override string GetServerName() => serverName;
        public override int GetLocalPort() => port;
        public override string GetKnownRequestHeader(int index) => Header(GetKnownRequestHeaderName(index));
        public override string GetUnknownRequestHeader(string name) => Header(name);
        public override string[][] GetUnknownRequestHeaders() => headers.Where(h => GetKnownRequestHeaderIndex(h[0]) < 0).ToArray();
        public override byte[] GetPreloadedEntityBody() => body;
        public override int GetPreloadedEntityBodyLength() => body.Length;
        public override bool IsEntireEntityBodyIsPreloaded() => true;
        public override void SendStatus(int statusCode, string statusDescription) => reply.Status = statusCode;
        public override void SendKnownResponseHeader(int index, string value) => reply.Headers.Add(new[] { GetKnownResponseHeaderName(index), value });
        public override void SendUnknownResponseHeader(string name, string value) => reply.Headers.Add(new[] { name, value });
        public override void SendResponseFromMemory(byte[] data, int length) => output.Write(data, 0, length);
        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var file = File.OpenRead(filename)) { file.Seek(offset, SeekOrigin.Begin); var buffer = new byte[length]; file.Read(buffer, 0, buffer.Length); output.Write(buffer, 0, buffer.Length); }
        }
        public override void FlushResponse(bool finalFlush) { if (finalFlush) Done.Set(); }
        public override void EndOfRequest() => Done.Set();
    }
}
