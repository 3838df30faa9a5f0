/*
 * Lists verification attachments for the caller or for one asset, and streams an attachment file
 * for download. The list actions rely on the Authorization attribute, but the download action
 * authenticates itself from a token passed as a query parameter. It decodes and verifies the JWT,
 * copies the databaseId parameter onto the current request as a header, and runs the default
 * validator before checking the file name. The file is streamed only after the token checks and
 * the relative-path check have all passed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.UI;
using TorviVan.Attributes;
using TorviVan.Controllers;
using TorviVan;
using TorviVan.Helpers;
using BudgetModule.BLL.Models.AssetVerification;
using BudgetModule.BLL.Services.AssetVerification;
using JWT;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;



namespace BudgetModule.Controllers.AssetVerification
{
    [RoutePrefix("api/AssetVerificationAttachment")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class AssetVerificationAttachmentController : BaseApiController
    {
        [HttpGet]
        [Authorization("7fbb4eca-7c08-405f-b3ab-b8905a305fc8")]
        [Route("GetAssignedAttachments")]
        [ModuleLicense("AV")]
        public HttpResponseMessage GetAssignedAttachments()
        {
            // Scoped to the authenticated user's ID.
            var result = new AssetVerificationAttachmentService().GetAssignedAttachments(AuthenticatedUser.ID);
            if (result.Valid)
            {
                return this.JsonResponse(result.Data, System.Net.HttpStatusCode.OK);
            }
            throw result.Exception;
        }

        [HttpGet]
        [Authorization("7fbb4eca-7c08-405f-b3ab-b8905a305fc8")]
        [Route("GetAssetAttachments/{assetId}")]
        [ModuleLicense("AV")]
        public HttpResponseMessage GetAssetAttachments(long assetId)
        {
            var result = new AssetVerificationAttachmentService().GetAssetAttachments(assetId);
            if (result.Valid)
            {
                return this.JsonResponse(result.Data, System.Net.HttpStatusCode.OK);
            }
            throw result.Exception;
        }

        [HttpGet]
        [Route("DownloadAssetAttachmentFile")]
        [ModuleLicense("AV")]
        public HttpResponseMessage DownloadAssetAttachmentFile(string fileName, string accesstoken, string databaseId)
        {
            // Decoding comes first, so a malformed or badly signed token fails here before the
            // request is touched.
            var tokenPayload = GetTokenPayload(accesstoken);
            // Fetches the Web API request message stored in the current HttpContext items, so a
            // header can be added to the live request.
            var request = HttpContext.Current.Items["MS_HttpRequestMessage"] as HttpRequestMessage;
            request.Headers.Add("databaseId", databaseId);
            // The databaseId header is added first so the validator receives a request that
            // carries it.
            ValidateToken(tokenPayload, request, accesstoken);

            // Rejects absolute or parent-relative names with 400 before the service opens
            // anything.
            if (!IsRelativeAttachmentPath(fileName))
            {
                throw new HttpResponseException(System.Net.HttpStatusCode.BadRequest);
            }

            return new AssetVerificationAttachmentService().GetAssetAttachmentStream(fileName);

        }

        private static bool IsRelativeAttachmentPath(string fileName)
        {
            // Null or empty names count as relative and are passed on to the service.
            if (string.IsNullOrEmpty(fileName))
            {
                return true;
            }
            // Any colon, as in C:\x, or a rooted path such as \x or /x is refused.
            if (fileName.IndexOf(':') >= 0 || Path.IsPathRooted(fileName))
            {
                return false;
            }
            // Splits on both slash kinds so traversal is caught with either separator; for example
            // "a/../b" yields a ".." segment, and " .. " also matches after Trim.
            foreach (var segment in fileName.Split('/', '\\'))
            {
                if (segment.Trim() == "..")
                {
                    return false;
                }
            }
            return true;
        }
        private Dictionary<string, Object> GetTokenPayload(string bearerToken)
        {
            // "Bearer " is 7 characters, so Substring(7) keeps only the token; quote characters
            // are then stripped.
            var token = bearerToken.StartsWith("Bearer ") ? bearerToken.Substring(7) : bearerToken;
            token = token.Replace("\"", "");
            // Maps the base64url characters - and _ back to + and / so Convert.FromBase64String
            // can read the Secret setting as standard Base64.
            var secret = WebConfigHelper.GetAppSetting("Secret").Replace('-', '+').Replace('_', '/');
            // With verify set to true, the decoder checks the token against the decoded secret
            // key, and the validator checks it against the current UTC time.
            var payloadString = new JwtDecoder(new JWT.Serializers.JsonNetSerializer(), new JwtValidator(new JWT.Serializers.JsonNetSerializer(), new UtcDateTimeProvider()), new JwtBase64UrlEncoder()).Decode(token, Convert.FromBase64String(secret), true);
            var payloadObject = JObject.Parse(payloadString);
            // The payload JSON becomes a string-keyed dictionary that is handed to ValidateToken.
            var payloadData = payloadObject.ToObject<Dictionary<string, Object>>();

            return payloadData;
        }

        private void ValidateToken(Dictionary<string, Object> payloadData, HttpRequestMessage request, string bearerToken)
        {
            var defaultJwtValidator = new DefaultJwtValidator();
            // Repeats the prefix and quote stripping because this method receives the raw query
            // value, not the cleaned token.
            var token = bearerToken.StartsWith("Bearer ") ? bearerToken.Substring(7) : bearerToken;
            token = token.Replace("\"", "");
            defaultJwtValidator.ValidateToken(token, payloadData, request);
        }


    }

}
