/*
 * When a client secret is set and the request carries a Bearer token, the handler decodes the
 * token's payload with that secret and reads a core from it. Only a token whose type is
 * LordenixCoreApi has that core placed on the HttpContext for later code to read. Signature,
 * validation and unauthorized-access failures are logged, and the request continues without a
 * core. Any other exception is logged and returned as a 500 response carrying the exception.
 */
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ElriDex.Enums;
using ElriDex.JsonWebToken;
using JWT;

namespace TorviVan.Helpers.Handlers
{
    /// <summary>
    /// Reads a Bearer JWT and, for LordenixCoreApi tokens, puts the core from its payload on the
    /// HttpContext. Requests always pass on unless decoding fails unexpectedly.
    /// </summary>
    public class LordenixCoreDelegatingHandler : DelegatingHandler
    {
        public string ClientSecret { get; set; }

        protected override Task<HttpResponseMessage> SendAsync(
            HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(ClientSecret))
            {
                return base.SendAsync(request, cancellationToken);
            }

            if (!TryRetrieveToken(request, out var token))
            {
                return base.SendAsync(request, cancellationToken);
            }
            try
            {
                var payload = JWTHelper.GetTokenPayload(ClientSecret, token);
                // The core is read before the type check, so a failure while reading it from a
                // token of any type is handled by the catch blocks below.
                var core = JWTHelper.GetLordenixCoreFromJwt(payload);
                if (JWTHelper.GetTokenType(payload) == Module.LordenixCoreApi)
                {
                    core.SetLordenixCoreOnHttpContext();
                }
            }
            catch (System.Exception e) when
                (e is SignatureVerificationException ||
                 e is TokenValidationException ||
                 e is System.UnauthorizedAccessException)
            {
                e.LogException(null, true, null);
                return base.SendAsync(request, cancellationToken);
            }
            catch (System.Exception e)
            {
                e.LogException(null, true, null);
                return Task.FromResult(request.CreateErrorResponse(HttpStatusCode.InternalServerError, e));
            }
            return base.SendAsync(request, cancellationToken);
        }

        private static bool TryRetrieveToken(HttpRequestMessage request, out string token)
        {
            token = null;
            var authzHeaders = request.Headers.Authorization;
            if ((authzHeaders == null))
            {
                return false;
            }
            // The scheme comparison is exact and case-sensitive: "bearer" is rejected.
            if (authzHeaders.Scheme != "Bearer")
            {
                return false;
            }
            // A header of just "Bearer" with no parameter still returns true, with a null token.
            token = authzHeaders.Parameter;
            return true;
        }
    }
}
