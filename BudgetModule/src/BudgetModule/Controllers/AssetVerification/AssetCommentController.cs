/*
 * Exposes asset comments over HTTP: listing, single load, filters by the calling user and by
 * asset, create and update, and the caller's assigned comments. Reads go straight to the
 * AssetComment model's GetList or LoadById, while writes and the assigned-comment query go through
 * AssetCommentService. Each action carries its own authorization key and the AV module license
 * check. When a service call fails, the action throws an exception instead of returning an error
 * response.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Net.Http;
using System.Web.UI;
using BudgetModule.BLL.Models.AssetVerification;
using BudgetModule.BLL.Services.AssetVerification;
using ElriDex.Models.Exceptions;
using TorviVan.Attributes;
using TorviVan.Controllers;
using Lordenix.Helpers.Extentions;



namespace BudgetModule.Controllers.AssetVerification
{
    [RoutePrefix("api/AssetComment")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class AssetCommentController : BaseApiController
    {
        [HttpGet]
        [Authorization("a94d40e3-f9df-4b12-86bd-8aca93453674")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Get()
        {
            // Loads every comment with no filter, then fills in each comment's username one call
            // at a time, so the cost grows with the number of comments.
            var comments = new AssetComment().GetList<AssetComment>();
            foreach (var assetComment in comments)
            {
                assetComment.LoadUsername();
            }
            return this.JsonResponse(comments, System.Net.HttpStatusCode.OK);
        }

        [HttpGet]
        [Authorization("ab917d39-7191-4d89-91e3-aa66ef561343")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Get(long id)
        {
            // Unlike the list actions, this returns the single comment without calling
            // LoadUsername.
            var comment = new AssetComment().LoadById(id);
            return this.JsonResponse(comment, System.Net.HttpStatusCode.OK);
        }

        [HttpGet]
        [Route("GetUserComments")]
        [Authorization("ab917d39-7191-4d89-91e3-aa66ef561343")]
        [ModuleLicense("AV")]
        public HttpResponseMessage GetAssetCommentForCurrent()
        {
            // Filters on the UserId key with the authenticated caller's ID; usernames are not
            // loaded for these results.
            var comments = new AssetComment().GetList<AssetComment>(new Dictionary<string, object>() { { "UserId", AuthenticatedUser.ID }});
            return this.JsonResponse(comments, System.Net.HttpStatusCode.OK);
        }

        [HttpGet]
        [Route("GetAssetComments/{id}")]
        [Authorization("ef281a2e-b742-4bda-b1d1-c40d4f2011e5")]
        [ModuleLicense("AV")]
        public HttpResponseMessage GetAssetCommentForCurrent(long id)
        {
            // Here id is an asset ID, matched against the AssetId key, and each matching comment
            // gets its username filled in.
            var comments = new AssetComment().GetList<AssetComment>(new Dictionary<string, object>() { { "AssetId", id } });
            foreach (var comment in comments)
            {
                comment.LoadUsername();
            }
            return this.JsonResponse(comments, System.Net.HttpStatusCode.OK);
        }

        [HttpPost]
        [Authorization("66fdf7ea-8128-4f45-a4fe-1733e6c7e360")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Post(AssetComment comment)
        {
            return Save(comment);
        }

        [HttpPut]
        [Authorization("70128e4c-4bce-45b2-962b-8f7ec4497cf5")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Put(long id, [FromBody] AssetComment comment)
        {
            // Put and Post share one Save path, so create and update follow the same service
            // rules.
            return Save(comment);
        }

        private HttpResponseMessage Save(AssetComment comment)
        {
            var result = new AssetCommentService().SaveComment(comment);

            // The service result is tested through its boolean conversion; on success only its
            // Data is sent, otherwise the exception stored in the result is thrown.
            if (result)
            {       
                return this.JsonResponse(result.Data, System.Net.HttpStatusCode.OK);
            }

            throw result.Exception;
        }

        [HttpGet]
        [Route("GetAssignedAssetComments")]
        [Authorization("a94d40e3-f9df-4b12-86bd-8aca93453674")]
        [ModuleLicense("AV")]
        public HttpResponseMessage GetAssignedAssetComments()
        {
            // Scopes the query to the authenticated user's ID and tests Valid instead of the
            // boolean conversion that Save uses.
            var result = new AssetCommentService().GetAssignedAssetComments(AuthenticatedUser.ID);
            if (result.Valid)
            {
                return this.JsonResponse(result.Data, System.Net.HttpStatusCode.OK);
            }
            throw result.Exception;
        }
    }
}
