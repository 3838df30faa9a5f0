/*
 * Authenticates Web API requests that carry a JSON Web Token in the Authorization header.
 * SendAsync extracts the token, decodes it with ClientSecret and runs the imported validators for
 * the token's type. For user tokens it then loads the core and user for the token's database and
 * installs a principal on the thread and the HTTP context. Requests without a usable token pass
 * through untouched. Failures become 401 or 500 responses here and never reach the inner handler.
 */
using TorviVan.Helpers;
using TorviVan.Helpers.Extensions;
using TorviVan.Models.Exceptions;
using JWT;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using ElriDex;
using ElriDex.Enums;
using ElriDex.JsonWebToken;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using TorviVan.Models.UserModule;

namespace TorviVan
{
    public class JsonWebTokenValidationHandler : DelegatingHandler
    {
        /// <summary>
        /// Filled by CompositionHelper.MefCompose in the constructor with every exported
        /// ITokenValidator, such as DefaultJwtValidator.
        /// </summary>
        [ImportMany(typeof(ITokenValidator))]
        IEnumerable<ITokenValidator> TokenValidators { get; set; }

        public JsonWebTokenValidationHandler()
        {
            CompositionHelper.MefCompose(this);
        }

        public string ClientSecret { get; set; }
        public string Audience { get; set; }
        public string Issuer { get; set; }

        /// <summary>
        /// Accepts exactly one Authorization value and strips a leading "Bearer " including the
        /// space. "Bearer abc" yields "abc", while "Basic xyz" comes back unchanged. A missing
        /// header, or two or more values, yields false.
        /// </summary>
        private static bool TryRetrieveToken(HttpRequestMessage request, out string token)
        {
            token = null;
            if (!request.Headers.TryGetValues("Authorization", out var auth) || auth.Count() > 1)
            {
                return false;
            }

            var authVal = auth.ElementAt(0);
            token = authVal.StartsWith("Bearer ") ? authVal.Substring(7) : authVal;
            return true;
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            HttpResponseMessage response = null;
            // Basic credentials come back unchanged from TryRetrieveToken, so this prefix check is
            // what keeps them out of JWT decoding.
            if (!TryRetrieveToken(request, out var token) || token == null || token.StartsWith("Basic"))
            {
                //allow requests with no token - each controller can throw 401 as required.
                return base.SendAsync(request, cancellationToken);
            }

            // The catch order matters. UnauthorizedAccessException becomes 401 "UNAUTHORIZED", and
            // signature or claim failures become 401 "UNAUTHENTICATED". Anything else, such as a
            // failure while loading the user, becomes 500 carrying the exception.
            try
            {
                var payloadData = JWTHelper.GetTokenPayload(ClientSecret, token);
                ValidateToken(request, token, payloadData);

                // Only user tokens get a principal. Tokens of other modules are validated but
                // leave the request without a user.
                if (JWTHelper.GetTokenType(payloadData) == Module.UserModule)
                {
                    SetRequestUser(payloadData, Issuer);
                }
            }
            catch (UnauthorizedAccessException uae)
            {
                WebApiCore.LogException(uae);
                response = request.CreateErrorResponse(HttpStatusCode.Unauthorized, $"UNAUTHORIZED {uae.Message}");
            }
            catch (Exception ex) when (ex is SignatureVerificationException || ex is TokenValidationException)
            {
                WebApiCore.LogException(ex);
                response = request.CreateErrorResponse(HttpStatusCode.Unauthorized, $"UNAUTHENTICATED {ex.Message}");
            }
            catch (Exception ex)
            {
                WebApiCore.LogException(ex);
                response = request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex);
            }

            if (response != null)
            {
                // Error responses skip the inner handler, so the CORS header has to be added
                // directly here.
                response.Headers.Add("Access-Control-Allow-Origin", "*");
            }

            if (response == null)
            {
                // Reached only when decoding, validation and user setup all succeeded.
                return base.SendAsync(request, cancellationToken);
            }
            return Task.FromResult(response);
        }

        /// <summary>
        /// For user tokens, DefaultJwtValidator has already checked that userId and databaseId are
        /// whole numbers. The core for the database id goes into HttpContext.Items before the user
        /// is fetched, and the fetched user is then attached to that core as CurrentUser.
        /// </summary>
        private void SetRequestUser(Dictionary<string, object> payloadData, string issuer)
        {
            var userId = Int64.Parse(payloadData["userId"].ToString());
            var databaseId = Int64.Parse(payloadData["databaseId"].ToString());

            var core = WebApiCore.GetInstance().GetLordenixCoreByServerInfoId(databaseId);
            HttpContext.Current.Items[HttpContextExtensions.LordenixCore] = core;
            LordenixCoreHelper.SetCoreFetcher();

            var user = MefExports.GetInstance().UserService.GetById(userId);
            core.CurrentUser = user;

            // The principal carries the JWT claims, the user, the database id and the core. The
            // same object is assigned to HttpContext.User, so both places see one identity.
            Thread.CurrentPrincipal = new UserPrincipal(JWTHelper.GetClaimsIdentityFromJwt(payloadData, issuer), user, user.Username, databaseId, core);

            if (HttpContext.Current != null)
            {
                HttpContext.Current.User = Thread.CurrentPrincipal;
            }
        }

        void ValidateToken(HttpRequestMessage request, string token, Dictionary<string, object> payloadData)
        {
            var tokenType = JWTHelper.GetTokenType(payloadData);
            // Only validators whose Module equals the token's type run. Each gets expiry checking
            // forced on, plus the handler's Audience and Issuer, and any one that throws rejects
            // the token.
            var validators = TokenValidators.Where(v => v.Module == tokenType).ToArray();

            if (validators == null)
                throw new TorviVanException("No tokenvalidators found, expect atleast 1 validator.");

            foreach (var validator in validators)
                validator.ValidateToken(token, payloadData, request, this.Audience, checkExpiration: true, issuer: Issuer);
        }
    }
}
