/*
 * Exposes asset verification records over HTTP: list all, filter by action type, load one, create,
 * full update, delete, and two single-field updates for state and location. Reads call GetList and
 * LoadById directly on a throwaway model instance. Writes go through AssetVerificationService, and
 * every call builds a new service instance, so no state is kept between requests. Create and full
 * update both go through the private Save helper, which also stores comments after a successful
 * save. When the service reports a failure, the exception it carries is thrown instead of a
 * response being built.
 */
using TorviVan.Controllers;
using System.Net;
using System.Net.Http;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using ElriDex.Models;
using System.Web.Http;
using TorviVan.Attributes;
using System.Web.Http.Results;
using System.Web.Http.Cors;
using BudgetModule.BLL.Models.AssetVerification;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Services.AssetVerification;
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Extentions;

namespace BudgetModule.Controllers.AssetVerification
{
    /// <summary>
    /// CORS is open to any origin, header and method. ModuleLicense("AV") is set on every action
    /// except UpdateAssetVerificationState and UpdateAssetVerificationLocation.
    /// </summary>
    [RoutePrefix("api/AssetVerification")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class AssetVerificationController : BaseApiController
    {
        [HttpGet]
        [Authorization("37970e2a-1ccf-4f8f-96e5-14f10ccc545e")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Get()
        {
            // An empty model instance exists only to call GetList. The whole list therefore comes
            // from the model's own data access, with no service or filter applied.
            IEnumerable<BudgetModule.BLL.Models.AssetVerification.AssetVerification>  asset= new BudgetModule.BLL.Models.AssetVerification.AssetVerification().GetList<BudgetModule.BLL.Models.AssetVerification.AssetVerification>();
           return JsonResponse(asset, HttpStatusCode.OK);
        }
        [HttpGet]
        [Route("GetAssetVerificationsForActionType")]
        [Authorization("137063ed-c325-4168-a4a7-8d0cd93938a0")]
        [ModuleLicense("AV")]
        public HttpResponseMessage GetAllForActionType(long type)
        {
            // The incoming long is cast straight to AssetVerificationActionType. C# enum casts do
            // not check range, so a number with no matching member still reaches the service as
            // that raw value.
            ActionResult<IEnumerable<BudgetModule.BLL.Models.AssetVerification.AssetVerification>> result = new AssetVerificationService().GetByActionType((Enums.AssetVerificationActionType) type);

            // The result is tested as a boolean. When true, its Data goes back with 200; otherwise
            // the exception it carries is thrown and no response is built here.
            if (result)
            {
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }

            throw result.Exception;
        }

        [HttpGet]
        [Route("")]
        [Authorization("137063ed-c325-4168-a4a7-8d0cd93938a0")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Get(long id)
        {
           // LoadById returns the record, and its return value is sent with 200 without any check
           // at this point.
           var asset = new BudgetModule.BLL.Models.AssetVerification.AssetVerification().LoadById(id);
           return JsonResponse(asset, HttpStatusCode.OK);
        }

        [HttpPost]
        [Authorization("a7fd2aca-f3e2-4646-8688-b1ac02141ef7")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Post(BudgetModule.BLL.Models.AssetVerification.AssetVerification assetVerification)
        {
            return Save(assetVerification);
        }

        [HttpPut]
        [Authorization("a7fd2aca-f3e2-4646-8688-b1ac02141ef7")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Put(long id, [FromBody]BudgetModule.BLL.Models.AssetVerification.AssetVerification assetVerification)
        {
            // Only records flagged as scanned go through CheckStateAndLocation before saving. Its
            // return value, if any, is not used.
            if (assetVerification.IsScanned)
            {
                new BudgetModule.BLL.Services.AssetVerification.AssetVerificationService().CheckStateAndLocation(assetVerification);
            }
            return Save(assetVerification);
        }

        /// <summary>
        /// Shared by Post and Put. It saves through the service and, only if that save succeeds,
        /// calls SaveAllComments with the incoming object (not result.Data) before returning the
        /// saved data. A failed save throws before any comments are touched.
        /// </summary>
        private HttpResponseMessage Save(BudgetModule.BLL.Models.AssetVerification.AssetVerification assetVerification)
        {
            ActionResult<BudgetModule.BLL.Models.AssetVerification.AssetVerification> result = new AssetVerificationService().Save(assetVerification);

            if (result)
            {
                // The outcome of the comment save is not inspected, so the response stays 200 with
                // the saved record whatever this call returns.
                new AssetVerificationService().SaveAllComments(assetVerification);
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }

            throw result.Exception;
        }

        [HttpDelete]
        [Authorization("b71527a8-b0f6-4bd8-9141-e8fad3ad1874")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Delete(long id)
        {
            ActionResult<BudgetModule.BLL.Models.AssetVerification.AssetVerification> result = new AssetVerificationService().Delete(id);

            if (result)
            {
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }

            throw result.Exception;
        }
        
        [Authorization("a7fd2aca-f3e2-4646-8688-b1ac02141ef7")]
        [Route("UpdateAssetVerificationState")]
        public HttpResponseMessage UpdateAssetVerificationState(long assetVerificationId, [FromBody] long assetStateId)
        {
            // Load-modify-save: the full record is read, only AssetStateId is replaced, and the
            // record is written back, so every other field keeps its stored value. Unlike Save,
            // this path neither saves comments nor runs CheckStateAndLocation.
            BLL.Models.AssetVerification.AssetVerification assetVerification = new BLL.Models.AssetVerification.AssetVerification().LoadById(assetVerificationId);
            assetVerification.AssetStateId = assetStateId;
            ActionResult<BudgetModule.BLL.Models.AssetVerification.AssetVerification> result = new AssetVerificationService().Save(assetVerification);

            if (result)
            {
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }

            throw result.Exception;
        }

        [Authorization("a7fd2aca-f3e2-4646-8688-b1ac02141ef7")]
        [Route("UpdateAssetVerificationLocation")]
        public HttpResponseMessage UpdateAssetVerificationLocation(long assetVerificationId, [FromBody] int locationId)
        {
            BLL.Models.AssetVerification.AssetVerification assetVerification = new BLL.Models.AssetVerification.AssetVerification().LoadById(assetVerificationId);
            // Same load-modify-save pattern as the state update, but this one sets
            // CurrentLocationId from an int taken from the body.
            assetVerification.CurrentLocationId = locationId;
            ActionResult<BudgetModule.BLL.Models.AssetVerification.AssetVerification> result = new AssetVerificationService().Save(assetVerification);

            if (result)
            {
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }

            throw result.Exception;
        }
    }
}
