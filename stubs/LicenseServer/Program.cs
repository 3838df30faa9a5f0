// Stand-in for the licence server: an HTTP listener on 127.0.0.1:<port> that holds no contracts,
// so it refuses every activation and every check. It speaks the protocol the licensing module
// (018/007) uses: the request body is a JSON string of the encrypted packet; the answer is a JSON
// string of an encrypted packet whose Response is NoContractFound (DataCorruptError when the
// request cannot be read) and whose ResponsePhrase words it for the packet sent.
// Usage: mono LicenseServer.exe <port>   (or the appSetting "Port")
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using LicenseV2Models.Enums;
using LicenseV2Models.Helpers;
using LicenseV2Models.Models;
using Newtonsoft.Json;

namespace LicenseServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = int.Parse(args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["Port"]);
            Start(port);
            Console.WriteLine("Licence server stand-in (refuses every request) listening on 127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Starts answering on 127.0.0.1:port; stop it by closing the listener returned.
        /// </summary>
        public static HttpListener Start(int port)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() => Serve(listener)) { IsBackground = true }.Start();
            return listener;
        }

        private static void Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            using (var response = context.Response)
            {
                if (context.Request.HttpMethod != "POST")
                {
                    response.StatusCode = 405;
                    return;
                }

                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();

                var answer = Refuse(body);
                var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(Utils.Encrypt(JsonConvert.SerializeObject(answer))));
                response.ContentType = "application/json";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// The refusal for one request: no contract is held for any product or location.
        /// </summary>
        public static Packet Refuse(string body)
        {
            Packet request;
            try
            {
                request = JsonConvert.DeserializeObject<Packet>(Utils.Decrypt(JsonConvert.DeserializeObject<string>(body)));
            }
            catch (Exception)
            {
                request = null;
            }

            var refusal = request == null ? Response.DataCorruptError : Response.NoContractFound;
            return new Packet
            {
                Response = refusal,
                ResponsePhrase = EnumHelper.ResponseString(refusal, request ?? new Packet()),
                CustomerCode = request?.CustomerCode,
                LocationCode = request?.LocationCode,
                ProductCode = request?.ProductCode,
                ProductName = request?.ProductName,
                LastCheckDate = DateTime.UtcNow
            };
        }
    }
}
