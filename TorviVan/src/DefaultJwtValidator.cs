/*
 * Checks the claims of a decoded JSON Web Token payload for user-module tokens, and is exported
 * through MEF so the request handler finds it among its ITokenValidator imports. ValidateToken
 * runs the checks one after another. Each check rejects by throwing TokenValidationException, so
 * the first failing claim stops the rest. The checks only read the payload and share nothing but
 * the static Unix epoch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Net.Http;
using ElriDex.Enums;
using ElriDex.JsonWebToken;
using TorviVan.Helpers;

namespace TorviVan
{
    [Export(typeof(ITokenValidator))]
    public class DefaultJwtValidator : ITokenValidator
    {
        /// <summary>
        /// The order is expiry (only when checkExpiration is true), userId, databaseId, audience,
        /// then issuer. A token with both an expired exp and a bad userId reports the expiry.
        /// </summary>
        public void ValidateToken(string jwtToken, Dictionary<string, object> payloadData, HttpRequestMessage request, string audience = null, bool checkExpiration = false, string issuer = null)
        {
            if (checkExpiration) ValidateExpiration(payloadData);
            ValidateUserId(payloadData);
            ValidateDatabaseId(payloadData);
            ValidateAudience(payloadData, audience);
            ValidateIssuer(payloadData, issuer);
        }

        private void ValidateDatabaseId(Dictionary<string, object> payloadData)
        {
            // A missing key and a value whose text is not a whole number in Int64 range both fail.
            // 42 or "42" pass, while "4.2" or "abc" throw.
            if (!payloadData.ContainsKey("databaseId") || !Int64.TryParse(payloadData["databaseId"].ToString(), out var id))
            {
                throw new TokenValidationException("Provided databaseId is not valid.");
            }
        }

        private void ValidateUserId(Dictionary<string, object> payloadData)
        {
            if (!payloadData.ContainsKey("userId") || !Int64.TryParse(payloadData["userId"].ToString(), out var id))
            {
                throw new TokenValidationException("Provided userid is not valid.");
            }
        }

        private static void ValidateIssuer(Dictionary<string, object> payloadData, string issuer)
        {
            // There are four cases. If both a token issuer and an expected issuer exist, they must
            // match ordinally, so case counts. A token issuer with no expected issuer is accepted.
            // An expected issuer with none in the token throws. If neither is present, the token
            // is accepted.
            if (payloadData.TryGetValue("iss", out var tokenIssuer))
            {
                if (!string.IsNullOrEmpty(issuer))
                {
                    if (!tokenIssuer.ToString().Equals(issuer, StringComparison.Ordinal))
                        throw new TokenValidationException($"Token issuer mismatch. Expected: '{issuer}' and got: '{tokenIssuer}'");
                }
                else
                {
                    issuer = tokenIssuer.ToString();
                }
            }
            else if (!string.IsNullOrEmpty(issuer))
            {
                throw new TokenValidationException($"Token issuer mismatch. Expected: '{issuer}' and got no issuer.");
            }
        }

        private static void ValidateExpiration(Dictionary<string, object> payloadData)
        {
            // A payload without exp passes, so expiry is enforced only on tokens that carry it.
            if (payloadData.TryGetValue("exp", out var expRawValue))
            {
                var exp = FromUnixTime(long.Parse(expRawValue.ToString()));
                // An exp equal to the current instant already counts as expired, because Compare
                // returns 0 and the test is <= 0.
                if (DateTime.Compare(exp, DateTime.UtcNow) <= 0)
                    throw new TokenValidationException(
                        $"Token is expired. Expiration: '{exp}'. Current: '{DateTime.UtcNow}'");
            }
        }

        private static void ValidateAudience(Dictionary<string, object> payloadData, string audience)
        {
            // Skipped when no audience is expected. Otherwise a missing aud claim or an ordinal
            // mismatch throws.
            if (!string.IsNullOrEmpty(audience) && (!payloadData.TryGetValue("aud", out var tokenAudience) ||
                !tokenAudience.ToString().Equals(audience, StringComparison.Ordinal)))
                throw new TokenValidationException($"Audience mismatch. Expected: '{audience}' and got: '{tokenAudience}'");
        }

        /// <summary>
        /// Requires a sessionId that parses to a non-empty Guid, then asks UserSessionHelper about
        /// that session for the token's user and database. userId and databaseId must already be
        /// numeric, because Int64.Parse throws otherwise.
        /// </summary>
        private void ValidateServerSession(Dictionary<string, object> payloadData)
        {
            if (!payloadData.TryGetValue("sessionId", out var sessionId))
                throw new TokenValidationException("Session Id not found in token.");

            if (!Guid.TryParse(sessionId.ToString(), out Guid id) || id == Guid.Empty)
                throw new TokenValidationException($"Provided sessionId is not valid, id: {sessionId}");

            var userId = Int64.Parse(payloadData["userId"].ToString());
            var databaseId = Int64.Parse(payloadData["databaseId"].ToString());

            if (!UserSessionHelper.IsSessionValid(userId, databaseId, id))
                throw new TokenValidationException($"Session is declared invalid");
        }

        private static readonly DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Counts seconds from the UTC epoch: 86400 gives exactly one day later. The result is UTC,
        /// like the DateTime.UtcNow it is compared with.
        /// </summary>
        private static DateTime FromUnixTime(long unixTime)
        {
            return unixEpoch.AddSeconds(unixTime);
        }

        public Module Module => Module.UserModule;
    }
}
