/*
 * Backs account mapping between a from and a to Scoa version, as the parameters name them. Its
 * actions list accounts still to map, look up segment models and earlier mappings, check an edited
 * AccountExtensionAllVersions, run automatic mapping, save, and produce a report. Each action
 * builds its own AccountMappingService, SegmentHelper or AccountValidationHelper around Core, so
 * nothing is kept between requests. All actions share one authorization key.
 */
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Services.Budgeting;
using ElriDex.Models;
using ElriDex.Models.Exceptions;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using System.ComponentModel.DataAnnotations;
using ValidationException = ElriDex.Models.Exceptions.ValidationException;
using System.Linq;

namespace BudgetModule.Controllers.Budgeting
{
    [RoutePrefix("api/AccountMapping")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class AccountMappingController : BaseApiController
    {
        [HttpGet]
        [Authorization("46f681b5-2bb5-461e-a340-0e92929f1898")]
        [Route("GetAccountsToMap")]
        public HttpResponseMessage GetAccountsToMap(int fromScoa, int toScoa, bool excludeMappedAccounts)
        {
            var accountsToMapActionResult = new AccountMappingService(Core).GetAccountsToMap(fromScoa, toScoa, excludeMappedAccounts);

            // Only Valid is checked. On failure, a fixed message replaces whatever the service
            // result held, so the original cause does not reach the caller through this exception.
            if (accountsToMapActionResult.Valid)
            {
                return JsonResponse(accountsToMapActionResult.Data, HttpStatusCode.OK);
            }

            throw new ValidationException("Something went wrong trying to retrieve the accounts to map");
        }

        [HttpGet]
        [Authorization("46f681b5-2bb5-461e-a340-0e92929f1898")]
        [Route("GetMscSegmentModel")]
        public HttpResponseMessage GetMscSegmentModel(string code)
        {
            // The segment model is returned with 200 exactly as SegmentHelper gives it, with no
            // null check here.
            var segment = new SegmentHelper(Core).GetMscSegmentModel(code);

            return JsonResponse(segment, HttpStatusCode.OK);
        }

        [HttpGet]
        [Authorization("46f681b5-2bb5-461e-a340-0e92929f1898")]
        [Route("GetPreviousMapping")]
        public HttpResponseMessage GetPreviousMapping(int segmentNumber, string fromSegmentCode, int fromScoa, int toScoa)
        {
            // The segment number, code and both versions are passed through unchanged. The
            // service's answer is returned with 200 whatever it holds.
            var mappingModel = new AccountMappingService(Core).GetPreviousMapping(segmentNumber, fromSegmentCode, fromScoa, toScoa);

            return JsonResponse(mappingModel, HttpStatusCode.OK);
        }

        [HttpGet]
        [Authorization("46f681b5-2bb5-461e-a340-0e92929f1898")]
        [Route("GetScoaMapping")]
        public HttpResponseMessage GetScoaMapping(string fromSegmentCode, int fromScoa, int toScoa)
        {
            var mappingModel = new AccountMappingService(Core).GetScoaMapping(fromSegmentCode, fromScoa, toScoa);

            return JsonResponse(mappingModel, HttpStatusCode.OK);
        }

        [HttpPost]
        [Authorization("46f681b5-2bb5-461e-a340-0e92929f1898")]
        [Route("CheckAllSegmentsFilledIn")]
        public HttpResponseMessage CheckAllSegmentsFilledIn([FromBody] AccountExtensionAllVersions accountExtensionAllVersions)
        {
            // The check's outcome is sent as the body with 200, so an incomplete account shows up
            // in the data rather than as an error status.
            return JsonResponse(new AccountMappingService(Core).CheckAllSegmentsFilledIn(accountExtensionAllVersions), HttpStatusCode.OK);
        }

        [HttpPost]
        [Authorization("46f681b5-2bb5-461e-a340-0e92929f1898")]
        [Route("CheckAccountUnique")]
        public HttpResponseMessage CheckAccountUnique([FromBody] AccountExtensionAllVersions accountExtensionAllVersions)
        {
            // Calls the model's own Validate with a ValidationContext built on the same object.
            // Any returned result is wrapped in an ErrorCollection and thrown; an empty set
            // produces a plain true with 200.
            var validationErrors = accountExtensionAllVersions.Validate(new ValidationContext(accountExtensionAllVersions));

            if (validationErrors.Any())
            {
                throw new ValidationException(new ErrorCollection(validationErrors));
            }

            return JsonResponse(true, HttpStatusCode.OK);
        }

        [HttpPost]
        [Authorization("46f681b5-2bb5-461e-a340-0e92929f1898")]
        [Route("CheckAccountIsValid")]
        public HttpResponseMessage CheckAccountIsValid([FromBody] AccountExtensionAllVersions accountExtensionAllVersions)
        {
            // Unlike CheckAccountUnique, this returns AccountValidationHelper's result as data
            // rather than throwing.
            return JsonResponse(new AccountValidationHelper(Core).ValidateAccountExtensionAllVersions(accountExtensionAllVersions), HttpStatusCode.OK);
        }

        [HttpGet]
        [Authorization("46f681b5-2bb5-461e-a340-0e92929f1898")]
        [Route("RunAutoMapping")]
        public HttpResponseMessage RunAutoMapping(int fromVersion, int toVersion)
        {
            // Whatever RunAutoCertainMapping returns is discarded. The fixed success text is sent
            // whenever the call completes without throwing.
            new AccountMappingService(Core).RunAutoCertainMapping(fromVersion, toVersion);

            return JsonResponse("Successfully ran the automapper", HttpStatusCode.OK);
        }

        [HttpPost]
        [Authorization("46f681b5-2bb5-461e-a340-0e92929f1898")]
        [Route("SaveAccount")]
        public HttpResponseMessage SaveAccount([FromBody] AccountExtensionAllVersions accountExtensionAllVersions)
        {
            // The save result goes back as the body with 200, whatever it contains.
            return JsonResponse(new AccountMappingService(Core).SaveAccount(accountExtensionAllVersions), HttpStatusCode.OK);
        }

        [HttpGet]
        [Authorization("46f681b5-2bb5-461e-a340-0e92929f1898")]
        [Route("GetReport")]
        public HttpResponseMessage GetReport()
        {
            return JsonResponse(new AccountMappingService(Core).GetReport(), HttpStatusCode.OK);
        }
    }
}
