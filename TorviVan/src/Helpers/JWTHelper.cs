/*
 * Turns a signed JWT into claims and a user principal. GetTokenPayload verifies and decodes the
 * token into a dictionary, and GetClaimsFromJwt and GetClaimsIdentityFromJwt turn that dictionary
 * into claims. GetPrincipal then combines the identity with the user, the payload's databaseId
 * and, for web API tokens, the core resolved from that id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using Lordenix;
using ElriDex.Enums;
using ElriDex.UserModule.Models;
using TorviVan.Models.UserModule;
using JWT;
using JWT.Serializers;
using Newtonsoft.Json.Linq;

namespace TorviVan.Helpers
{
    public static class JWTHelper
    {
        private const string DefaultIssuer = "LOCAL AUTHORITY";
        private const string StringClaimValueType = ClaimValueTypes.String; // "http://www.w3.org/2001/XMLSchema#string";
        /// <summary>
        /// Checked in this order when choosing the value for the Name claim.
        /// </summary>
        private static IEnumerable<string> claimTypesForUserName = new[] { "name", "email", "user_id", "sub" };
        /// <summary>
        /// Registered claims dropped from the general claim list; "sub" can still supply the Name
        /// claim.
        /// </summary>
        private static ISet<string> claimsToExclude = new HashSet<string> { "iss", "sub", "aud", "exp", "iat", "identities" };

        public static Module GetTokenType(Dictionary<string, object> payloadData)
        {
            object tokenType;
            // A payload without tokenType is treated as a web API token.
            if (!payloadData.TryGetValue("tokenType", out tokenType))
            {
                return Module.WebapiModule;
            }

            // Enum.Parse is case-sensitive here and throws ArgumentException for a value that
            // names no Module member.
            return (Module)Enum.Parse(typeof(Module), tokenType.ToString());
        }

        /// <summary>
        /// Converts the JWT into a collection of claims. 
        /// Only meaningful claims are returned, JWT specific claims like 'nbf' are ignored.
        /// </summary>
        /// <param name="jwtData">The decrypted jwt</param>
        /// <param name="issuer"></param>
        /// <returns>A collection of claims are returned from the jwt.</returns>
        public static ICollection<Claim> GetClaimsFromJwt(IDictionary<string, object> jwtData, string issuer)
        {
            issuer = issuer ?? DefaultIssuer;

            var list = jwtData.Where(p => !claimsToExclude.Contains(p.Key))
                .Select(p =>
                {
                    var key = p.Key;
                    // Arrays in the payload are still JArray after GetTokenPayload, so an array
                    // value yields one claim per element and any other value is wrapped to yield
                    // exactly one.
                    var jArr = p.Value as JArray ?? new JArray { p.Value };

                    return new KeyValuePair<string, JArray>(key, jArr);
                })
                .SelectMany(p => p.Value.Cast<object>()
                    .Select(v => new Claim(p.Key, v.ToString(), StringClaimValueType, issuer, issuer))).ToList();
            // Example: a payload with "email" and "sub" but no "name" gets a Name claim holding
            // the email value.
            var firstMatch = claimTypesForUserName.FirstOrDefault(jwtData.ContainsKey);
            if (firstMatch != null)
            {
                list.Add(new Claim(ClaimTypes.Name, jwtData[firstMatch].ToString(), StringClaimValueType, issuer, issuer));
            }

            // ToList takes a snapshot before ForEach, because adding to the list while enumerating
            // it would throw; each "roles" claim is copied as a Role claim and the originals are
            // removed, so roles ["admin","user"] give two Role claims.
            list.Where(c => c.Type == "roles").ToList()
                .ForEach(r => list.Add(new Claim(ClaimTypes.Role, r.Value, StringClaimValueType, issuer, issuer)));
            list.RemoveAll(c => c.Type == "roles");

            return list;
        }

        /// <summary>
        /// reate's a ClaimsIdentity from the decrypted JWT body information
        /// </summary>
        /// <param name="jwtData">The decrypted jwt</param>
        /// <param name="issuer">optional issuer, otherwise 'LOCAL AUTHORITY' value will be used</param>
        /// <returns>ClaimsIdentity representing the jwt passed.</returns>
        public static ClaimsIdentity GetClaimsIdentityFromJwt(IDictionary<string, object> jwtData, string issuer)
        {
            // Using ClaimTypes.Role as the role claim type lets IsInRole match the Role claims
            // built in GetClaimsFromJwt.
            var jwtIdentity = new ClaimsIdentity(
                "Federation", // authentication type
                ClaimsIdentity.DefaultNameClaimType, // Name
                ClaimTypes.Role // Role
            );
            ICollection<Claim> claimList = GetClaimsFromJwt(jwtData, issuer);
            Claim actor = claimList.FirstOrDefault(c => c.Type == ClaimTypes.Actor);
            if (jwtIdentity.Actor != null && actor != null)
            {
                throw new InvalidOperationException($"Jwt10401: Only a single 'Actor' is supported. Found second claim of type: 'Actor', value: '{actor.Value}'");
            }

            jwtIdentity.AddClaims(claimList);
            return jwtIdentity;
        }

        public static Dictionary<string, object> GetTokenPayload(string clientSecret, string jwtToken)
        {
            // Maps the base64url alphabet to standard base64; no padding is added, so the secret's
            // length must already be a multiple of four or FromBase64String throws
            // FormatException.
            string decodedSecret = clientSecret.Replace('-', '+').Replace('_', '/');
            // Strips quotes, so a token passed as a JSON string literal still decodes.
            jwtToken = jwtToken.Replace("\"", "");
            // With verify set, the decoder checks the signature against the secret and throws
            // instead of returning when the check fails.
            string payloadText = new JwtDecoder(new JsonNetSerializer(), new JwtValidator(new JsonNetSerializer(), new UtcDateTimeProvider()), new JwtBase64UrlEncoder()).Decode(jwtToken, Convert.FromBase64String(decodedSecret), verify: true);
            var payloadData = JObject.Parse(payloadText).ToObject<Dictionary<string, object>>();

            return payloadData;
        }

        public static LordenixCore GetLordenixCoreFromJwt(Dictionary<string, object> payloadData)
        {
            Module tokenType = GetTokenType(payloadData);
            //If token type is LordenixWebApp, need to get LordenixCore from databaseId
            if (tokenType == Module.WebapiModule)
            {
                // A missing databaseId throws KeyNotFoundException and a non-numeric one throws
                // FormatException.
                long databaseId = long.Parse(payloadData["databaseId"].ToString());
                return WebApiCore.GetInstance().GetLordenixCoreByServerInfoId(databaseId);
            }
            // Other token types get no core here.
            return null;
        }

        public static IPrincipal GetPrincipal(Dictionary<string, object> payloadData, string issuer, IUser user)
        {
            // Parsed before the core lookup, so every token type must carry a numeric databaseId.
            long databaseId = long.Parse(payloadData["databaseId"].ToString());

            LordenixCore lordenixCore = GetLordenixCoreFromJwt(payloadData);
            // The core passed on may be null for tokens that are not web API tokens.
            return new UserPrincipal(GetClaimsIdentityFromJwt(payloadData, issuer), user, user.Username, databaseId, lordenixCore);
        }
    }
}
