/*
 * Serves asset states: listing, single load, create, update, delete, a lookup subset and a sync of
 * lookup values. Reads call the AssetState model directly, while saves, deletes and the sync go
 * through AssetStateService. A failed save becomes a ValidationException built from the result's
 * messages, while a failed delete or sync rethrows the exception the service stored.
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
using Lordenix.Helpers.Extentions;
using TorviVan.Attributes;
using TorviVan.Controllers;


namespace BudgetModule.Controllers.AssetVerification
{
    [RoutePrefix("api/AssetState")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class AssetStateController : BaseApiController
    {
        [HttpGet]
        [Authorization("988a9089-c374-4f88-8983-be6df683606d")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Get()
        {
            // Returns all states, including those not flagged for lookups.
            var states = new AssetState().GetList<AssetState>();
            return this.JsonResponse(states, System.Net.HttpStatusCode.OK);
        }

        [HttpGet]
        [Authorization("ef281a2e-b742-4bda-b1d1-c40d4f2011e5")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Get(long id)
        {
            var state = new AssetState().LoadById(id);
            return this.JsonResponse(state, System.Net.HttpStatusCode.OK);
        }

        [HttpPost]
        [Authorization("66fdf7ea-8128-4f45-a4fe-1733e6c7e360")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Post(AssetState state)
        {
            return Save(state);
        }

        [HttpPut]
        [Authorization("66fdf7ea-8128-4f45-a4fe-1733e6c7e360")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Put(long id, [FromBody] AssetState state)
        {
            // Post and Put share Save and the same authorization key.
            return Save(state);
        }


        private HttpResponseMessage Save(AssetState state)
        {
            var result = new AssetStateService().Save(state);

            if (result)
            {
                return this.JsonResponse(result.Data, System.Net.HttpStatusCode.OK);
            }

            // The service's messages are wrapped in a new ValidationException, so callers see
            // those messages instead of a stored exception.
            throw new ValidationException(result.Messages);
        }

        [HttpDelete]
        [Authorization("91141c76-f75d-4027-97c1-7974883f5f57")]
        [ModuleLicense("AV")]
        public HttpResponseMessage Delete(long id)
        {
            // Deletion is handed to the service by id; on success its Data is returned, otherwise
            // its stored exception is thrown.
            var result = new AssetStateService().Delete(id);

            if (result)
            {
                return this.JsonResponse(result.Data, System.Net.HttpStatusCode.OK);
            }

            throw result.Exception;
        }



        [HttpGet]
        [Route("GetAssetStateLookupValues")]
        [Authorization("ef281a2e-b742-4bda-b1d1-c40d4f2011e5")]
        [ModuleLicense("AV")]
        public HttpResponseMessage GetAssetStateLookupValues()
        {
            // Returns only the states flagged ShowInLookups.
            var lookupStates = new AssetState().GetList<AssetState>(new Dictionary<string, object>() { {"ShowInLookups",true} });
            return this.JsonResponse(lookupStates, System.Net.HttpStatusCode.OK);
        }

        [HttpGet]
        [Route("LoadLookupValuesFromErp")]
        [Authorization("66fdf7ea-8128-4f45-a4fe-1733e6c7e360")]
        [ModuleLicense("AV")]
        public HttpResponseMessage LoadLookupValuesFromErp()
        {
            // Although exposed as a GET, this action runs the service's SyncEvoLookupValues and
            // requires the same authorization key as Post and Put.
            var result = new AssetStateService().SyncEvoLookupValues();
            if (result.Valid)
            {
                return this.JsonResponse(result.Data, System.Net.HttpStatusCode.OK);
            }
            throw result.Exception;
        }
    }
}
