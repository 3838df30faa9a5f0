/*
 * Manages ServerInfo database entries. It can list the id, name and description of all of them,
 * and it can load, create, update and delete one by id. Create and update share ValidateModel,
 * then call SetConnectionString before Save. When an update's body has a blank password and a
 * password is stored, the stored one is carried over, so a record can be edited without resending
 * it.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using ElriDex.Models.Exceptions;
using TorviVan.Controllers;
using TorviVan.Models.Exceptions;
using Lordenix.Helpers.Extentions;
using TorviVan.Models;
using TorviVan.Attributes;

namespace TorviVan.Api
{
    [EnableCors("*", "*", "*")]
    [RoutePrefix("api/ServerInfo")]
    public class ServerInfoController : BaseApiController
    {
        [HttpGet]
        [Route("Databases")]
        [ResponseType(typeof(IEnumerable<ServerInfo>))]
        public HttpResponseMessage Databases()
        {
            var clientDatabase = WebApiCore.LordenixCore.Database.FillTable("SELECT ID, Name, Description FROM " + new ServerInfo().TableName);
            return JsonResponse(clientDatabase);
        }

        [HttpGet]
        [Authorize]
        [ResponseType(typeof(ServerInfo))]
        public HttpResponseMessage Get(long id)
        {
            var server = new ServerInfo().LoadById<ServerInfo>(id);

            return JsonResponse(server);
        }

        [HttpPost]
        [Authorize]
        [ResponseType(typeof(ServerInfo))]
        public HttpResponseMessage Post(ServerInfo database)
        {
            if (database == null) throw new TorviVanNotFoundException("database");
            ValidateModel(database);

            database.ID = 0;
            database.SetConnectionString();
            database.Save();

            return JsonResponse(database);
        }

        [HttpPut]
        [Authorize]
        [ResponseType(typeof(ServerInfo))]
        public HttpResponseMessage Put(long id, [FromRawBody] ServerInfo database)
        {
            if (id <= 0) throw new TorviVanNotFoundException("database", id);
            if (database == null) throw new TorviVanNotFoundException("database");
            var databaseEdited = new ServerInfo().LoadById<ServerInfo>(id);
            if (databaseEdited == null) throw new TorviVanNotFoundException("database", id);

            // A blank incoming password keeps the stored one: a body Password of "" with a stored
            // "x" saves "x", while a non-blank value replaces it. This runs before ValidateModel
            // so validation sees the merged password.
            if (string.IsNullOrWhiteSpace(database.Password) && !string.IsNullOrWhiteSpace(databaseEdited.Password))
            {
                database.Password = databaseEdited.Password;
            }

            ValidateModel(database);

            // The route id overrides any id in the body, so the existing row is the one saved.
            database.ID = id;
            database.SetConnectionString();
            database.Save();

            return JsonResponse(database);
        }

        [HttpDelete]
        [Authorize]
        public HttpResponseMessage Delete(long id)
        {
            if (id <= 0) throw new TorviVanNotFoundException("ServerInfo", id);
            var databaseEdited = new ServerInfo().LoadById<ServerInfo>(id);
            if (databaseEdited == null) throw new TorviVanNotFoundException("database", id);

            databaseEdited.Delete();
            return EmptyJsonResponse();
        }

        /// <summary>
        /// Throws ValidationException when GetValidationErrors reports any error, and otherwise
        /// returns without changing the model.
        /// </summary>
        private void ValidateModel(ServerInfo serverInfo)
        {
            var errors = serverInfo.GetValidationErrors();
            if (errors.HasErrors()) throw new ValidationException(errors);
        }
    }
}
