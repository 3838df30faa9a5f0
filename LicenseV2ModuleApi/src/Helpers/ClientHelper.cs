/*
 * Builds an HttpClient for posting JSON to the license service, routed through the proxy described
 * by an IPacket when one is set, and gives it a Basic authorization header. The constructor
 * creates the client and then sets the header. PostData sends requests through that client, and
 * Dispose releases it.
 */
using LicenseV2Models.Helpers;
using LicenseV2Models.Models;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace LicenseV2ModuleApi.Helpers
{
    public class ClientHelper : IDisposable
    {
        private static readonly string username = "license";
        /// <summary>
        /// This is computed once, when the type is first used. The encrypted result, not the plain
        /// input, is what goes into the Basic credential.
        /// </summary>
        private static readonly string Password = Utils.EncryptStringAES("LICENSE_SERVICE_PASSWORD_PLACEHOLDER");

        private readonly HttpClient _client;

        public ClientHelper(IPacket p, HttpMessageHandler messageHandler = null)
        {
            _client = GetHttpClient(p, messageHandler);
            // This must follow GetHttpClient, because it writes to the header collection of the
            // client just created.
            SetAuthorizationOnHttpClient();
        }

        public async Task<HttpResponseMessage> PostData(string path, string json, CancellationToken ct)
        {
            // The URL is built by plain string concatenation, so the slash between BaseAddress and
            // path must come from one of the two.
            return await _client.PostAsync(LicenseV2Models.Models.Settings.NetworkSettings.BaseAddress + path, new StringContent(json, Encoding.UTF8, "application/json"), ct);
        }

        protected HttpClient GetHttpClient(IPacket p, HttpMessageHandler messageHandler = null)
        {
            string proxyUrl = "";


            // A proxy is used only when both an address and a positive port are given, and in that
            // case messageHandler is ignored. For example, ProxyIp "proxy" and ProxyPort 8080 give
            // "proxy:8080".
            if (!string.IsNullOrWhiteSpace(p.ProxyIp) && (p.ProxyPort > 0))
            {
                proxyUrl = p.ProxyIp + ":" + p.ProxyPort;
                // Credentials are attached only when both the username and the password are
                // non-blank, and the stored password is decrypted first.
                if ((!string.IsNullOrWhiteSpace(p.ProxyUsername) && !string.IsNullOrWhiteSpace(p.ProxyPassword)))
                {
                    return new HttpClient(new HttpClientHandler()
                    {
                        UseProxy = true,
                        Proxy = new WebProxy(proxyUrl, false, null, new NetworkCredential(p.ProxyUsername, Utils.Decrypt(p.ProxyPassword)))
                    });

                }
                else
                {
                    return new HttpClient(new HttpClientHandler()
                    {
                        Proxy = new WebProxy(proxyUrl, false),
                        UseProxy = true,
                    });
                }
            }
            else
            {
                if (messageHandler != null)
                    return new HttpClient(messageHandler, false);
                else
                    return new HttpClient();
            }
        }

        protected void SetAuthorizationOnHttpClient()
        {
            var toEncodeAsBytes = Encoding.ASCII.GetBytes(username + ":" + Password);

            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(
                       "Basic", Convert.ToBase64String(toEncodeAsBytes));
        }

        /////// Dispose ///////
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            _client.Dispose();
        }
    }
}
