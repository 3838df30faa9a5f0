/*
 * Contract to check a JWT string against payload data and the HTTP request for one module.
 * audience and issuer default to null, and checkExpiration defaults to false.
 */
using System.Collections.Generic;
using System.Net.Http;
using ElriDex.Enums;

namespace ElriDex.JsonWebToken
{
    public interface ITokenValidator
    {
        void ValidateToken(string jwtToken, Dictionary<string, object> payloadData, HttpRequestMessage request, string audience = null, bool checkExpiration=false, string issuer=null);
        Module Module { get; }
    }
}
