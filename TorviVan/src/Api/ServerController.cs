/*
 * Lists, creates, updates and deletes ApiServer records through the record's own GetList,
 * LoadById, Save and Delete methods. Create and update both validate the body first and throw a
 * ValidationException on any error. Create then clears the ID before saving. Update first confirms
 * that the record exists and then stamps the route id onto the body.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using TorviVan.Controllers;
using ElriDex.Models.Exceptions;
using TorviVan.Models.Exceptions;
using Lordenix.Helpers.Extentions;
using TorviVan.Models;
using TorviVan.Attributes;

namespace TorviVan.Api
{
    [EnableCors("*", "*", "*")]
	[RoutePrefix("api/server")]
    public class ServerController : BaseApiController
    {
        [HttpGet]
        [ResponseType(typeof(IEnumerable<ApiServer>))]
        public HttpResponseMessage Get(long id)
        {
            // The id is matched against customerId, so the result is every server belonging to
            // that customer rather than one server.
            var apiServers = new ApiServer().GetList<ApiServer>(new Dictionary<string, object> { {"customerId", id} });

            return JsonResponse(apiServers);
        }

        [HttpPost]
        [ResponseType(typeof(ApiServer))]
        public HttpResponseMessage Post(ApiServer server)
        {
            if (server == null) throw new TorviVanNotFoundException("server");
            var errors = server.GetValidationErrors();
            if (errors.HasErrors()) throw new ValidationException(errors);

            // Clearing the ID discards any id the client sent in the body.
            server.ID = 0;
            server.Save();
            return JsonResponse(server);
        }

		[HttpPut]
        [ResponseType(typeof(ApiServer))]
        public HttpResponseMessage Put(long id, [FromRawBody] ApiServer server)
        {
            if (id <= 0) throw new TorviVanNotFoundException("server", id);
            if (server == null) throw new TorviVanNotFoundException("server");
            var errors = server.GetValidationErrors();
            if (errors.HasErrors()) throw new ValidationException(errors);
            var serverToBeUpdated = new ApiServer().LoadById<ApiServer>(id);
            if(serverToBeUpdated == null) throw new TorviVanNotFoundException("server", id);

            // The route id wins over any id in the body, and the loaded record serves only as an
            // existence check.
            server.ID = id;
            server.Save();
            return JsonResponse(server);
        }

		[HttpDelete]
        public HttpResponseMessage Delete(long id)
        {
            if (id <= 0) throw new TorviVan.Models.Exceptions.TorviVanNotFoundException("ApiServer", id);
            var serverToBeDeleted = new ApiServer().LoadById<ApiServer>(id);
            if (serverToBeDeleted==null) throw new TorviVanNotFoundException("server", id);
			
            serverToBeDeleted.Delete();
            return EmptyJsonResponse();
        }
    }
}
