/*
 * Serves task types over HTTP under api/TaskType, with every action requiring TASK_ALL. Reads load
 * ATaskType models directly, while saves, deletes and creation by name go through an
 * ATaskTypeService held for the controller's lifetime. Each service ActionResult is checked for
 * success: on failure its Exception is rethrown, otherwise its Data is returned as JSON with
 * status 200.
 */
using ElriDex.Models;
using Lordenix.Helpers.Extentions;
using TorviVan.Attributes;
using TorviVan.Controllers;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using TaskModule.API.MEF;
using TaskModule.BLL.Models;
using TaskModule.BLL.Services;

namespace TaskModule.API
{
    [RoutePrefix("api/TaskType")]
    [EnableCors("*", "*", "*")]
    public class TaskTypeController : BaseApiController
    {
        private readonly ATaskTypeService service;

        public TaskTypeController()
        {
            service = new ATaskTypeService();
        }


        [HttpGet]
        [Authorization(Permissions.TASK_ALL)]
        public HttpResponseMessage Get()
        {
            var taskTypes = new ATaskType().GetList<ATaskType>();

            return JsonResponse(taskTypes, HttpStatusCode.OK);
        }

        [HttpGet]
        [Authorization(Permissions.TASK_ALL)]
        public HttpResponseMessage Get(long id)
        {
            var taskType = new ATaskType().LoadById<ATaskType>(id);

            return JsonResponse(taskType, HttpStatusCode.OK);
        }

        [HttpPost]
        [Authorization(Permissions.TASK_ALL)]
        public HttpResponseMessage Post(ATaskType taskType)
        {
            ActionResult<ATaskType> result = service.Save(taskType);

            if (!result) throw result.Exception;

            return JsonResponse(result.Data, HttpStatusCode.OK);
        }

        [HttpPut]
        [Authorization(Permissions.TASK_ALL)]
        public HttpResponseMessage Put(long id, [FromBody] ATaskType taskType)
        {
            // The route id is passed separately from the body, to the two-argument Save overload.
            ActionResult<ATaskType> result = service.Save(id, taskType);

            if (result)
                return JsonResponse(result.Data, HttpStatusCode.OK);

            throw result.Exception;
        }

        [HttpDelete]
        [Authorization(Permissions.TASK_ALL)]
        public HttpResponseMessage Delete(long id)
        {
            // Unlike task deletion, no user ID is passed; the type is deleted by id alone.
            ActionResult<ATaskType> result = service.Delete(id);

            if (!result) throw result.Exception;

            return JsonResponse(result.Data, HttpStatusCode.OK);
        }

        [HttpPost]
        [Authorization(Permissions.TASK_ALL)]
        [Route("AddTaskType")]
        public HttpResponseMessage AddTaskType(string name)
        {
            // Creation uses the service's AddTask method with just a name, and the returned long
            // is sent back as the response body.
            ActionResult<long> result = service.AddTask(name);

            if (!result) throw result.Exception;

            return JsonResponse(result.Data, HttpStatusCode.OK);
        }
    }
}
