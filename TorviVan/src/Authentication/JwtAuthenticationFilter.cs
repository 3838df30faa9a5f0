/*
 * Authenticates Web API requests that carry a JSON Web Token and sets the request principal.
 * Actions with no AuthorizeAttribute-derived attribute are skipped. Other actions take the token
 * from the jwttoken query parameter when marked with HasURLTokenAttribute, and from a Bearer
 * header otherwise. The signature is checked with ClientSecret, each imported validator for the
 * token's type runs, the license is checked unless the action's AuthorizationAttribute opts out,
 * and SetCore stores the Lordenix core and principal. Failures do not escape AuthenticateAsync;
 * they become an ErrorResult with 401, 402 or 500.
 */
using Lordenix;
using ElriDex;
using ElriDex.Enums;
using ElriDex.JsonWebToken;
using ElriDex.Models;
using ElriDex.UserModule.Models;
using TorviVan.Helpers;
using TorviVan.Models.Exceptions;
using JWT;
using LicenseV2ModuleApi;
using LicenseV2ModuleApi.Helpers;
using LicenseV2Models.Exceptions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace TorviVan.Authentication
{
    public class JwtAuthenticationFilter : IAuthenticationFilter
    {
        /// <summary>
        /// Filled by the MEF composition in the constructor with every exported ITokenValidator;
        /// ValidateToken picks those whose Module matches the token type.
        /// </summary>
        [ImportMany(typeof(ITokenValidator))]
        private IEnumerable<ITokenValidator> TokenValidators;

        public bool AllowMultiple
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// ClientSecret verifies the signature; Audience and Issuer are passed to each validator,
        /// and Issuer is also passed to GetPrincipal.
        /// </summary>
        public string ClientSecret { get; set; }
        public string Audience { get; set; }
        public string Issuer { get; set; }

        public JwtAuthenticationFilter()
        {
            // Composition runs here so TokenValidators is populated before the first
            // AuthenticateAsync call.
            Lordenix.Helpers.CompositionHelper.MefCompose(this);
        }

        public Task AuthenticateAsync(HttpAuthenticationContext context, CancellationToken cancellationToken)
        {
            // Only attributes on the action method are consulted; for an anonymous action no token
            // is read and no principal is set.
            if (IsAnonymousAction(context.ActionContext)) return Task.FromResult(0);

            var request = context.Request;
            string token;

            // On failure TryGetToken has already set ErrorResult, so returning is enough.
            if (!TryGetToken(context, request, out token))
                return Task.FromResult(0);

            try
            {
                // A token whose signature does not match ClientSecret throws
                // SignatureVerificationException (401); a null or empty payload also answers 401
                // before any validator runs.
                var payloadData = JWTHelper.GetTokenPayload(ClientSecret, token);

                if (payloadData == null || !payloadData.Any())
                {
                    context.ErrorResult = new AuthenticationFailureResult("Invalid credentials", request, HttpStatusCode.Unauthorized);
                    return Task.FromResult(0);
                }

                // Order matters: the principal is set only after every validator and the license
                // check have passed, because any throw jumps past SetCore.
                ValidateToken(request, token, payloadData);
                if (IsLicensingValidationEnabled(context.ActionContext))
                {
                    ValidateLicensing();
                }
                SetCore(request, context, payloadData);
            }
            catch (Exception ex) when (ex is SignatureVerificationException
                                        || ex is TokenValidationException
                                        || ex is UnauthorizedAccessException)
            {
                WebApiCore.LogException(ex);
                context.ErrorResult = new AuthenticationFailureResult(ex.Message, request, HttpStatusCode.Unauthorized);
            }
            catch (Exception ex) when (ex is InvalidLicenseException)
            {
                WebApiCore.LogException(ex);
                context.ErrorResult = new AuthenticationFailureResult(ex.Message, request, HttpStatusCode.PaymentRequired);
            }
            catch (Exception ex)
            {
                WebApiCore.LogException(ex);
                context.ErrorResult = new AuthenticationFailureResult(ex.Message, request, HttpStatusCode.InternalServerError);
            }

            return Task.FromResult(0);
        }

        public Task ChallengeAsync(HttpAuthenticationChallengeContext context, CancellationToken cancellationToken)
        {
            // Wraps the pipeline's result in an AddChallengeOnUnauthorizedResult that carries a
            // Bearer challenge.
            AuthenticationHeaderValue challenge = new AuthenticationHeaderValue("Bearer");
            context.Result = new AddChallengeOnUnauthorizedResult(challenge, context.Result);
            return Task.FromResult(0);
        }

        private bool TryGetToken(HttpAuthenticationContext context, HttpRequestMessage request, out string authToken)
        {
            authToken = "";

            if (HasURLToken(context.ActionContext))
            {
                // Header checks are skipped for URL-token actions, and an absent jwttoken
                // parameter yields a null token while the method still returns true.
                authToken = HttpUtility.ParseQueryString(context.Request.RequestUri.Query).Get("jwttoken");
            }
            else
            {
                AuthenticationHeaderValue authorization = request.Headers.Authorization;

                if (authorization == null)
                {
                    context.ErrorResult = new AuthenticationFailureResult("Missing authorization header", request, HttpStatusCode.Unauthorized);
                    return false;
                }

                // String.Equals is ordinal and case-sensitive, so a header with scheme bearer is
                // rejected.
                if (!authorization.Scheme.Equals("Bearer"))
                {
                    context.ErrorResult = new AuthenticationFailureResult("Authorization header does not follow the proper authentication scheme", request, HttpStatusCode.Unauthorized);
                    return false;
                }

                if (String.IsNullOrEmpty(authorization.Parameter))
                {
                    context.ErrorResult = new AuthenticationFailureResult("Missing token", request, HttpStatusCode.Unauthorized);
                    return false;
                }

                authToken = authorization.Parameter;

            }
            return true;
        }

        private void ValidateToken(HttpRequestMessage request, string token, Dictionary<string, object> payloadData)
        {
            var tokenType = JWTHelper.GetTokenType(payloadData);

            // Validators return nothing, so a failed check surfaces only as an exception, which
            // AuthenticateAsync maps to a status code.
            var tokenValidatos = TokenValidators.Where(v => v.Module == tokenType).ToArray();

            if (tokenValidatos == null)
            {
                throw new TorviVanException("No tokenvalidators found, expect atleast 1 validator.");
            }

            foreach (var tokenValidator in tokenValidatos)
            {
                tokenValidator.ValidateToken(token, payloadData, request, Audience, checkExpiration: true, issuer: Issuer);
            }
        }

        private void SetCore(HttpRequestMessage request, HttpAuthenticationContext context, Dictionary<string, object> payloadData)
        {
            // The core is stored on the HTTP context before the user is looked up, so it stays set
            // even when a later step fails.
            var core = JWTHelper.GetLordenixCoreFromJwt(payloadData);
            LordenixCoreHelper.SetLordenixCoreOnHttpContext(core);
            LordenixCoreHelper.SetCoreFetcher();

            // Loyalty tokens get no user lookup and reuse the thread's current principal.
            if (JWTHelper.GetTokenType(payloadData) == Module.Loyalty)
            {
                context.Principal = Thread.CurrentPrincipal;
                return;
            }

            // long.Parse on the userId claim: a missing key throws KeyNotFoundException and a
            // value like abc throws FormatException, and both are answered with 500.
            var userId = long.Parse(payloadData["userId"].ToString());
            var userService = MefExports.GetInstance().UserService;
            var user = userService.GetById(userId);

            // An unknown user ID sets ErrorResult without throwing and leaves Principal unset.
            if (user == null)
            {
                context.ErrorResult = new AuthenticationFailureResult("UserId not found", request, HttpStatusCode.Unauthorized);
                return;
            }

            core.CurrentUser = user;

            var principal = JWTHelper.GetPrincipal(payloadData, Issuer, user);

            if (principal == null)
            {
                context.ErrorResult = new AuthenticationFailureResult("Invalid credentials", request, HttpStatusCode.Unauthorized);
                return;
            }

            context.Principal = principal;
        }

        private void ValidateLicensing()
        {
            // Throws only when licensing is on and the license is invalid; the catch in
            // AuthenticateAsync turns this into 402.
            if (Licensing.LicensingEnabled && !LicenseHelper.IsValid)
            {
                throw new InvalidLicenseException("License invalid");
            }
        }

        private bool IsAnonymousAction(HttpActionContext actionContext)
        {
            return !actionContext.ActionDescriptor.GetCustomAttributes<AuthorizeAttribute>(true).Any();
        }

        private bool IsLicensingValidationEnabled(HttpActionContext actionContext)
        {
            var authoriztionAttribute = actionContext.ActionDescriptor.GetCustomAttributes<TorviVan.Attributes.AuthorizationAttribute>(true).FirstOrDefault();

            // Actions without an AuthorizationAttribute, such as those guarded only by
            // ModuleEnabledAttribute, are always license-checked; an AuthorizationAttribute opts
            // out by setting ValidateLicensing to false.
            return authoriztionAttribute == null || authoriztionAttribute.ValidateLicensing;
        }

        private bool HasURLToken(HttpActionContext actionContext)
        {
            return actionContext.ActionDescriptor.GetCustomAttributes<TorviVan.Attributes.HasURLTokenAttribute>(true).Any();
        }
    }
}
