/*
 * Exposes task records over HTTP under api/Task, with each action guarded by a permission check.
 * Plain reads load models directly through ATask, while writes and per-user operations go through
 * one ATaskService created with the controller. Each service call returns an ActionResult: the
 * action either sends its Data as JSON with status 200 or rethrows the carried Exception, so error
 * formatting is left to whatever handles thrown exceptions.
 */
using ElriDex.Models;
using Lordenix.Helpers.Extentions;
using TorviVan.Attributes;
using TorviVan.Controllers;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using TaskModule.API.MEF;
using TaskModule.BLL.Models;
using TaskModule.BLL.Services;

namespace TaskModule.API
{
    [RoutePrefix("api/Task")]
    [EnableCors("*", "*", "*")]
    public class ATaskController : BaseApiController
    {
        private readonly ATaskService service;
        public ATaskController()
        {
            service = new ATaskService();
        }

        [HttpGet]
        [Authorization(Permissions.TASK_ALL)]
        public HttpResponseMessage Get()
        {
            // Reads bypass the service; a throwaway ATask instance only serves as the receiver of
            // the generic list load.
            var task = new ATask().GetList<ATask>();

            return JsonResponse(task, HttpStatusCode.OK);
        }

        [HttpGet]
        [Authorization(Permissions.TASK_ALL)]
        public HttpResponseMessage Get(long id)
        {
            var task = new ATask().LoadById<ATask>(id);

            return JsonResponse(task, HttpStatusCode.OK);
        }

        [HttpPost]
        [Authorization(Permissions.TASK_ALL)]
        public HttpResponseMessage Post(ATask task)
        {
            ActionResult<ATask> result = service.Save(task);

            if (!result) throw result.Exception;


            return JsonResponse(result.Data, HttpStatusCode.OK);
        }

        [HttpPut]
        [Authorization(Permissions.TASK_ALL)]
        public HttpResponseMessage Put(long id, [FromBody] ATask task)
        {
            // Unlike Post, the route id is passed separately from the body, to the two-argument
            // Save overload.
            ActionResult<ATask> result = service.Save(id, task);

            if (result)
                return JsonResponse(result.Data, HttpStatusCode.OK);

            throw result.Exception;
        }

        [HttpDelete]
        [Authorization(Permissions.TASK_OWN)]
        public HttpResponseMessage Delete(long id)
        {
            // Only TASK_OWN is required, and the caller's ID is passed with the task id, so any
            // ownership check lies in the service.
            ActionResult<ATask> result = service.Delete(id, AuthenticatedUser.ID);

            if (!result) throw result.Exception;

            return JsonResponse(result.Data, HttpStatusCode.OK);
        }

        [HttpGet]
        [Authorization(Permissions.TASK_OWN)]
        [Route("GetAllTasks")]
        public HttpResponseMessage GetAllTasks()
        {
            ActionResult<IEnumerable<ATask>> result = service.GetAllTasks(AuthenticatedUser.ID);

            if (!result) throw result.Exception;

            return JsonResponse(result.Data, HttpStatusCode.OK);
        }

        [HttpPost]
        [Authorization(Permissions.TASK_OWN)]
        [Route("AddTask")]
        public HttpResponseMessage AddTask(long taskTypeId, string name, string description, long parentTaskId = 0)
        {
            ActionResult<bool> result = service.AddTask(taskTypeId, name, description, AuthenticatedUser.ID, parentTaskId);

            // Success is judged by the bool payload rather than the result itself: a false Data
            // throws the carried Exception.
            if (!result.Data) throw result.Exception;

            return JsonResponse(result.Data, HttpStatusCode.OK);
        }

        [HttpPut]
        [Authorization(Permissions.TASK_OWN)]
        [Route("CompleteTask")]
        public HttpResponseMessage CompleteTask(long taskId, [FromBody] bool selected)
        {
            // selected is read from the body as a bare JSON true or false; as in AddTask, a false
            // Data counts as failure.
            ActionResult<bool> result = service.CompleteTask(taskId, selected, AuthenticatedUser.ID);

            if (!result.Data) throw result.Exception;

            return JsonResponse(result.Data, HttpStatusCode.OK);
        }
    }
}
