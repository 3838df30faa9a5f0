/*
 * Maps REST verbs for one model type onto a BaseController subclass. Each action obtains a
 * controller for the current core, calls the matching operation and, on a failed ActionResult,
 * throws a ValidationException carrying the result's messages instead of returning a response;
 * successful data is serialized with JsonResponse. Subclasses supply one authorization key per
 * call kind, and GetAuthenticationKey picks the key for a BaseApiCall value.
 */
using ElriDex.Models.Exceptions;
using Lordenix.DataAwareObject;
using TorviVan.Attributes;
using System;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using ElriDex.Helpers;
using ElriDex.Models;
using TorviVan.Helpers;

namespace TorviVan.Controllers
{
    public abstract class ExtendedBaseApiController<TController, TModel> : BaseApiController
        where TController : BaseController<TModel>
        where TModel : DataAwareObject
    {
        /// <summary>
        /// One key per call kind; GetAuthenticationKey is the single place that maps a call to its
        /// key.
        /// </summary>
        public abstract string GetAuthorizationKey { get; }
        public abstract string GetIdAuthorizationKey { get; }
        public abstract string PostAuthorizationKey { get; }
        public abstract string PutAuthorizationKey { get; }
        public abstract string DeleteAuthorizationKey { get; }

        [Authorization]
        [HttpGet]
        public virtual HttpResponseMessage Get()
        {
            var objectController = GetController();
            var actionResult = objectController.Get();
            if (!actionResult)
            {
                throw new ValidationException(actionResult.Messages);
            }
            return JsonResponse(actionResult.Data);
        }

        /// <summary>
        /// For example, BaseApiCall.Put returns PutAuthorizationKey; any value other than the five
        /// listed throws ArgumentOutOfRangeException.
        /// </summary>
        public virtual string GetAuthenticationKey(BaseApiCall call)
        {
            switch (call)
            {
                case BaseApiCall.Get:
                    return GetAuthorizationKey;
                case BaseApiCall.GetId:
                    return GetIdAuthorizationKey;
                case BaseApiCall.Post:
                    return PostAuthorizationKey;
                case BaseApiCall.Put:
                    return PutAuthorizationKey;
                case BaseApiCall.Delete:
                    return DeleteAuthorizationKey;
                default:
                    throw new ArgumentOutOfRangeException(nameof(call), call, null);
            }
        }

        [Authorization]
        [HttpGet]
        public virtual HttpResponseMessage Get(long id)
        {
            var objectController = GetController();
            var actionResult = objectController.Get(id);
            if (!actionResult)
            {
                throw new ValidationException(actionResult.Messages);
            }
            return JsonResponse(actionResult.Data);
        }

        [Authorization]
        [HttpPost]
        public virtual HttpResponseMessage Post(TModel data)
        {
            var objectController = GetController();
            var actionResult = objectController.Save(data);
            if (!actionResult)
            {
                throw new ValidationException(actionResult.Messages);
            }
            return JsonResponse(actionResult.Data);
        }

        [Authorization]
        [HttpPut]
        public virtual HttpResponseMessage Put(long id, [FromRawBody] TModel data)
        {
            var objectController = GetController();
            // The route id overwrites any ID sent in the body, so Save updates the record the URL
            // addresses.
            data.ID = id;
            var actionResult = objectController.Save(data);
            if (!actionResult)
            {
                throw new ValidationException(actionResult.Messages);
            }
            return JsonResponse(actionResult.Data);
        }

        [Authorization]
        [HttpDelete]
        public virtual HttpResponseMessage Delete(long id)
        {
            var objectController = GetController();

            // The record is loaded first so Delete works on the stored object; an unknown or
            // non-positive id fails here and throws before anything is deleted.
            var getActionResult = objectController.Get(id);
            if (!getActionResult)
            {
                throw new ValidationException(getActionResult.Messages);
            }
            var actionResult = objectController.Delete((TModel)getActionResult);
            // Unlike the other actions, a failed delete is not thrown but returned as status 400
            // with the result's messages, while success returns the data with 200.
            return JsonResponse(actionResult, HttpStatusCode.OK, HttpStatusCode.BadRequest);
        }

        protected virtual TController GetController()
        {
            // A new controller is created for each call, bound to this request's core.
            return ControllerHelper.GetController<TController>(Core);
        }
    }
}
