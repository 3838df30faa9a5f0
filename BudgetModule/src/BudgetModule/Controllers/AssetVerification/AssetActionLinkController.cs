/*
 * Exposes asset action links over HTTP. List and single reads load through the AssetActionLink
 * model, while every write action creates a new AssetActionLinkService for the request. Single
 * Post and Put share the private Save helper, which returns the saved Data on success and rethrows
 * the service's exception on failure. The group endpoints take a JSON array from the body.
 * PostAssetActionGroup saves the links one at a time, while the cancel and complete actions hand
 * the whole collection to the service in one call. When a group action fails, it answers with the
 * service's message list and a 403 or 500 status instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Diagnostics.CodeAnalysis;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.AssetVerification;
using Lordenix.Helpers.Extentions;
using Lordenix.DataAwareObject;
using BudgetModule.BLL.Services.AssetVerification;
using ElriDex.Models;
using BudgetModule.BLL.Services;

namespace BudgetModule.Controllers.AssetVerification
{
    [RoutePrefix("api/AssetActionLink")]
    [EnableCors("*","*","*")]
    [ExcludeFromCodeCoverage]
    public class AssetActionLinkController : BaseApiController
    {
        
        [HttpGet]
        [Authorization("37970e2a-1ccf-4f8f-96e5-14f10ccc545e")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Get()
        {
			// An empty model is built only to call GetList, and no filter arguments are passed to
			// it.
			IEnumerable<AssetActionLink> assetActionLink = new AssetActionLink().GetList<AssetActionLink>();
            return JsonResponse(assetActionLink, HttpStatusCode.OK);
        }

        [HttpGet]
        [Authorization("137063ed-c325-4168-a4a7-8d0cd93938a0")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Get(long id)
        {
            AssetActionLink assetActionLink = new AssetActionLink().LoadById(id);

            return JsonResponse(assetActionLink , HttpStatusCode.OK);
        }

        [HttpPost]
        [Authorization("a7fd2aca-f3e2-4646-8688-b1ac02141ef7")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Post(AssetActionLink link)
        {
            return Save(link);
        }
        [HttpPost]
        [Authorization("a7fd2aca-f3e2-4646-8688-b1ac02141ef7")]
        [Route("AssetActionGroup")]
        [ModuleLicense("AV")]
        public HttpResponseMessage PostAssetActionGroup([FromBody]IEnumerable<AssetActionLink> links)
        {
            // Seeded with the default so the check after the loop has a value to read. With a
            // non-empty array it ends up holding the last link's result.
            ActionResult<AssetActionLink> result = default(ActionResult<AssetActionLink>);
            foreach (var link in links)
            {
                // Each link is saved by its own service call. Nothing in this method undoes the
                // saves already made for earlier links when a later one fails.
                result = new AssetActionLinkService().Save(link);
                if (!result)
                {
                    // A failure returns the service's messages with 403 instead of throwing. For
                    // example, with three links where the second fails, the third is never
                    // attempted.
                    return JsonResponse(result.Messages, HttpStatusCode.Forbidden);
                }
                
            }
            // Only the last saved link's Data is returned, not the whole group.
            if (result)
            {
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }
            throw result.Exception;
        }

        [HttpPut]
        [Authorization("a7fd2aca-f3e2-4646-8688-b1ac02141ef7")]
        [Route("CancelAssetActionGroup")]
        [ModuleLicense("AV")]
        public HttpResponseMessage CancelAssetActionGroup([FromBody]IEnumerable<AssetActionLink> links)
        {

            // The whole collection goes to the service in one call. Unlike the save path, a failed
            // result returns its messages with 500 rather than throwing an exception.
            var result = new AssetActionLinkService().CancelAssetactionLinkGroup(links);

            if (result)
            {
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }

            return JsonResponse(result.Messages, HttpStatusCode.InternalServerError);
        }

        [HttpPut]
        [Authorization("a7fd2aca-f3e2-4646-8688-b1ac02141ef7")]
        [Route("CompleteAssetActionGroup")]
        [ModuleLicense("AV")]
        public HttpResponseMessage CompleteAssetActionGroup([FromBody]IEnumerable<AssetActionLink> links)
        {

            // Works like the cancel action, except that the service also receives the
            // authenticated user.
            var result = new AssetActionLinkService().CompleteAssetActionLinkGroup(links,AuthenticatedUser);

            if (result)
            {
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }

            return JsonResponse(result.Messages, HttpStatusCode.InternalServerError);
        }

        [HttpPut]
        [Authorization("a7fd2aca-f3e2-4646-8688-b1ac02141ef7")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Put(long id, [FromBody]AssetActionLink link)
        {
            // Put shares Save with Post. The route id is not passed on, so only the link from the
            // body reaches the service.
            return Save(link);

        }

        /// <summary>
        /// This is the success and failure mapping shared by single-link Post and Put. It returns
        /// Data with 200, or rethrows the service's exception for the request pipeline to handle.
        /// </summary>
        private HttpResponseMessage Save(AssetActionLink link)
        {
            var result = new AssetActionLinkService().Save(link);

            if (result)
            {
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }
            throw result.Exception;
        }

        [HttpDelete]
        [Authorization("b71527a8-b0f6-4bd8-9141-e8fad3ad1874")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Delete(long id)
        {
            // Follows the same pattern as Save: Data on success, otherwise the service's exception
            // is thrown.
            var result = new AssetActionLinkService().Delete(id);

            if (result)
            {
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }
            throw result.Exception;
        }
    }
}
