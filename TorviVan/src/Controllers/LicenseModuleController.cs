/*
 * Exposes license operations over HTTP: online validation and refresh through LicenseHelper,
 * offline request-file generation and offline license upload through OfflineLicenseHelper, and
 * read-only license and module information. Both helpers are created in the constructor from
 * WebApiCore.LordenixCore and kept for the controller's lifetime, while GetLicenseInfo and
 * GetActiveModules create their own LicenseHelper. Post, GenerateOfflineFile and
 * UploadOfflineLicense turn any exception into a 400 response whose body is the exception message,
 * and these three are the actions marked to skip license validation during authorization. Refresh
 * subscribes to the helper's failure event, whose handler turns failure reasons into exceptions.
 */
using LicenseV2Models.Models;
using System;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using TorviVan.Attributes;
using TorviVan.Controllers;
using LicenseV2ModuleApi.Helpers;
using LicenseV2ModuleApi.Models;
using System.Net.Http.Headers;
using System.Text;
using ElriDex.Helpers;
using System.Linq;
using IValidationData = LicenseV2Models.Models.IValidationData;
using LicenseV2Models.Exceptions;

namespace TorviVan.Controllers
{
    [RoutePrefix("api/LicenseModule")]
    [EnableCors("*", "*", "*")]
    [Obfuscation(Exclude = false, Feature = "-rename")]
    public class LicenseModuleController : BaseApiController
    {
        public LicenseModuleController()
        {
            _licenseHelper = new LicenseHelper(WebApiCore.LordenixCore);
            _offlineLicenseHelper = new OfflineLicenseHelper(WebApiCore.LordenixCore);
        }

        private readonly LicenseHelper _licenseHelper;
        private readonly OfflineLicenseHelper _offlineLicenseHelper;

        [HttpPost]
        [Obfuscation(Exclude = false, Feature = "-rename")]
        [ResponseType(typeof(bool))]
        [Authorization(ValidateLicensing = false)]
        public async Task<HttpResponseMessage> Post(ValidationData activationData)
        {
            try
            {
                // The validation outcome is serialized as JSON with status 200; any failure thrown
                // by the helper is handled below.
                var valid = await _licenseHelper.ValidateLicense((IValidationData)activationData, this.Core);
                return JsonResponse(valid);
            }
            catch (Exception e)
            {
                // The exception message becomes the response body, with status 400.
                return new HttpResponseMessage()
                {
                    Content = new StringContent(e.Message, Encoding.UTF8, "application/json"),
                    StatusCode = HttpStatusCode.BadRequest
                };
            }
        }

        [HttpGet]
        [Route("GetLicenseInfo")]
        [ResponseType(typeof(LicenseInfo))]
        [Authorization]
        public HttpResponseMessage GetLicenseInfo()
        {
            // The helper is built from the global core, but the license information is read for
            // the current request's core.
            var helper = new LicenseHelper(WebApiCore.LordenixCore);
            var info = helper.GetLicenseInfo(Core);

            return JsonResponse(info);
        }

        [HttpGet]
        [Route("GetActiveModules")]
        [ResponseType(typeof(LicenseInfo))]
        [Authorization]
        public HttpResponseMessage GetActiveModules()
        {
            var helper = new LicenseHelper(WebApiCore.LordenixCore);
            var info = helper.GetActiveModules();
            return JsonResponse(info);
        }

        [HttpPost]
        [Route("Login")]
        [ResponseType(typeof(string))]
        [Authorization]
        public HttpResponseMessage Login(string frontendVersion)
        {
            // frontendVersion is not used; the action only returns an empty JSON object with
            // status 200 once the Authorization attribute lets the request through.
            return EmptyJsonResponse();
        }

        [HttpPost]
        [Route("GenerateOfflineFile")]
        [Obfuscation(Exclude = false, Feature = "-rename")]
        [ResponseType(typeof(string))]
        [Authorization(ValidateLicensing = false)]
        public HttpResponseMessage GenerateOfflineFile(ValidationData activationData)
        {
            string valid;
            try
            {
                // The offline request file is produced from the posted activation data using the
                // global core.
                valid = _offlineLicenseHelper.GetOfflineRequestFile(activationData, WebApiCore.LordenixCore);
            }
            catch (Exception e)
            {
                return new HttpResponseMessage()
                {
                    Content = new StringContent(e.Message, Encoding.UTF8, "application/json"),
                    StatusCode = HttpStatusCode.BadRequest
                };
            }
            // The file content is returned as text without JSON serialization, using the default
            // media type of StringContent.
            return new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new StringContent(valid),
            };

        }

        [Route("UploadOfflineLicense")]
        [ResponseType(typeof(bool))]
        [Authorization(ValidateLicensing = false)]
        public HttpResponseMessage UploadOfflineLicense()
        {

            // Files are read from the raw request rather than through model binding; the list
            // collects each uploaded file's input stream in upload order.
            var HttpFiles = System.Web.HttpContext.Current.Request.Files;

            var fileBytes = Enumerable.Range(0, HttpFiles.Count).Select(i => HttpFiles[i].InputStream).ToList();

            try
            {
                return JsonResponse(_offlineLicenseHelper.ValidateOfflineLicense(fileBytes));
            }
            catch (Exception e)
            {
                return new HttpResponseMessage()
                {
                    Content = new StringContent(e.Message, Encoding.UTF8, "application/json"),
                    StatusCode = HttpStatusCode.BadRequest
                };
            }
        }

        [HttpPost]
        [Route("Refresh")]
        [ResponseType(typeof(LicenseInfo))]
        [Authorization]
        public async Task<HttpResponseMessage> RefreshLicense([FromRawBody]string frontendVersion)
        {
            // The handler is attached before the refresh starts, so failure reasons raised during
            // the refresh become exceptions that the catch below turns into a failed JSON result.
            _licenseHelper.LicenseCheckFailedEvent += HandleLicenseFailEvent;
            try
            {
                var result = await _licenseHelper.RefreshLicense(frontendVersion, WebApiCore.LordenixCore); 
                return JsonResponse(result);
            }
            catch (Exception e)
            {
                // The exception message is used as the failed result's data and the result is
                // returned as JSON rather than rethrown.
                return JsonResponse(ActionResultHelpers.ReturnFailedException(e.Message, e));
            }
        }

        /// <summary>
        /// Only the two listed reasons throw; any other reason returns without effect. For
        /// CheckError the offline response wins when both are present, the online response is used
        /// only when the offline one is blank, and the message is empty when both are blank.
        /// </summary>
        private void HandleLicenseFailEvent(object sender, LicenseCheckFailedEventArgs args)
        {
            switch (args.Reason)
            {
                case LicenseCheckFailedEventArgs.ERreason.LicenseWebSessionMissing:
                    throw new WebSessionException("Product is not licensed or failed on last check. You may try validate your license again.");
                case LicenseCheckFailedEventArgs.ERreason.CheckError:
                    var response = "";
                    if (!string.IsNullOrWhiteSpace(args.OfflineResponse))
                    {
                        response += args.OfflineResponse;
                    }
                    else if (!string.IsNullOrWhiteSpace(args.OnlineResponse))
                    {
                        response += args.OnlineResponse;
                    }
                    throw new LicenseActivationFailedException(response);
            }
        }
    }
}
