using System;
using System.Collections.Generic;
using System.Linq;
using ElriDex.Models;
using Lordenix.Helpers.Extentions;
using TaskModule.BLL.Models;
using ElriDex.Helpers;

namespace TaskModule.BLL.Services
{
    public class ATaskTypeService
    {
        /// <summary>
        /// Save a new task type to the database
        /// </summary>
        /// <param name="taskType"></param>
        /// <returns></returns>
        public ActionResult<ATaskType> Save(ATaskType taskType)
        {
            if (taskType == null)
                return ActionResultHelpers.ReturnFailedException<ATaskType>(null, new ArgumentNullException("taskType"));
            taskType.Save();
            return ActionResultHelpers.ReturnValid<ATaskType>(taskType);
        }

        /// <summary>
        /// Save a modified task type to the database
        /// </summary>
        /// <param name="id"></param>
        /// <param name="taskType"></param>
        /// <returns></returns>
        public ActionResult<ATaskType> Save(long id, ATaskType taskType)
        {
            if (taskType == null)
                return ActionResultHelpers.ReturnFailedException<ATaskType>(null, new ArgumentNullException("taskType"));
            
            var taskToPut = new ATaskType();
            taskToPut.Put(id, taskType);
            return ActionResultHelpers.ReturnValid<ATaskType>(taskType);
        }

        /// <summary>
        /// Deletes an existing task type
        /// Returns the object deleted
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ActionResult<ATaskType> Delete(long id)
        {
            var taskTypeToDelete = new ATaskType().LoadById(id);

            if (taskTypeToDelete != null)
            {
                //check if the type has any linked tasks
                var toSearch = new ATask();

                var tasksForType = toSearch.GetList<ATask>(new Dictionary<string, object> {
                    {"TypeId", taskTypeToDelete.ID}
                });

                //if no tasks are attached delete the type
                if (tasksForType.Count == 0)
                {
                    taskTypeToDelete.Delete();
                }
                else
                {
                    return ActionResultHelpers.ReturnFailedException<ATaskType>(null, new Exception("Task type has tasks linked to it"));
                }
                

            }
            else
            {
                return ActionResultHelpers.ReturnFailedException<ATaskType>(null, new ArgumentNullException("taskType"));
            }

            return ActionResultHelpers.ReturnValid<ATaskType>(taskTypeToDelete);
        }

        public ActionResult<long> AddTask(string name)
        {
            long taskTypeID = 0;
            var toSearch = new ATaskType();
            var arguments = new Dictionary<string, object>
                {
                    {"Name", name}
                };

            var taskType = toSearch.GetList<ATaskType>(arguments).FirstOrDefault();

            if (taskType == null)
            {
                var newTaskType = new ATaskType
                {
                    Name = name
                };

                newTaskType.Save();

                taskTypeID = newTaskType.ID;
            }
            else
            {
                taskTypeID = taskType.ID;
            }

            return ActionResultHelpers.ReturnValid<long>(taskTypeID);
        }
    }
}
