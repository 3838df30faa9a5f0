/*
 * Defines the task record stored in the _as_TM_Task table, with entry points for the API layer, a
 * per-user permission check and three AddTask factory overloads. Each AddTask overload builds or
 * accepts a task, runs GetValidationErrors, throws a ValidationException when errors exist, and
 * saves only when there are none. Validation checks a single rule: TypeId must resolve to a stored
 * ATaskType, so a type has to be saved before any task refers to it. Tasks form a tree through
 * ParentTaskId, where 0 means the task has no parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Lordenix.DataAwareObject.DataAwareAudit;
using Lordenix.DataAwareObject;
using Lordenix;
using TaskModule.BLL.Models;
using ElriDex.Models;
using ElriDex;
using Lordenix.Helpers.Extentions;

using Lordenix.Helpers;

namespace TaskModule.BLL.Models
{
    [TableName("_as_TM_Task")]
    [Audit(AuditType.None)]
    public class ATask : DataAwareObject, IApiControllable<ATask>, IValidatable
    {
        /// <summary>
        /// The parameterless constructor gets its core from ModelCoreProviderHelper.CoreFetcher(),
        /// which lets the static factories and Get methods create instances without being handed a
        /// core.
        /// </summary>
        public ATask() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public ATask(LordenixCore lordenixCore) : base(lordenixCore) { }

        public long TypeId { get; set; }

        public long AssignedToId { get; set; }
        public string Information { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime DueDate { get; set; }
        public DateTime CompletedDate { get; set; }
        public long CompletedById { get; set; }
        /// <summary>
        /// CheckIfAllowed rejects group tasks, so no single user can complete or delete them
        /// through ATaskService.
        /// </summary>
        public bool isGroup { get; set; }
        public long ObjectId { get; set; }
        /// <summary>
        /// A value of 0 marks a top-level task; ATaskService.Delete and CompleteTask find children
        /// by matching this column against a task's ID.
        /// </summary>
        public long ParentTaskId { get; set; }

        //IApiControllable
        public IEnumerable<ATask> Get()
        {
            // A fresh instance runs the query, so the receiver's own field values play no part in
            // it.
            return new ATask().GetList<ATask>();
        }

        public ATask Get(long id)
        {
            return new ATask().LoadById(id);
        }

        public void Post()
        {
            Save();
        }

        /// <summary>
        /// Writes id into newItem and saves newItem while leaving the receiver untouched, which is
        /// why ATaskService can call this on a throwaway instance.
        /// </summary>
        public void Put(long id, ATask newItem)
        {
            newItem.internalID = id;
            newItem.Save();
        }

        /// <summary>
        /// Example: with isGroup false and AssignedToId 7, user 7 gets true and user 8 gets false;
        /// with isGroup true, every user gets false.
        /// </summary>
        public bool CheckIfAllowed(long userId)
        {
            var result = false;
            if (!this.isGroup)
                result = userId == this.AssignedToId;
            return result;
        }

        /// <summary>
        /// AddTask using a Taskmodel
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        public static ATask AddTask(ATask task)
        {
            // Validate task
            var errors = task.GetValidationErrors();
            if (errors.HasErrors())
                throw new ElriDex.Models.Exceptions.ValidationException(errors);
            // Save taskmodule
            task.Save();
            // return saved task
            return task;
        }

        /// <summary>
        /// AddTask using a tasktypename, 
        /// </summary>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <param name="description"></param>
        /// <param name="assignedToId"></param>
        /// <param name="information"></param>
        /// <param name="objectId"></param>
        /// <param name="parentTaskId"></param>
        /// <param name="isGroup"></param>
        /// <returns></returns>
        public static ATask AddTask(string type, string name, string description, long assignedToId, string information = "", long objectId = 0, long parentTaskId = 0, bool isGroup = false)
        {
            // Looks the type up by its Name column and takes the first match, so duplicate names
            // resolve to whichever row the list returns first.
            var toSearch = new ATaskType();
            var arguments = new Dictionary<string, object>
                {
                    {"Name", type}
                };

            var taskType = toSearch.GetList<ATaskType>(arguments).FirstOrDefault();
            // This is a plain Exception rather than a ValidationException, so callers that catch
            // only validation failures will not catch an unknown type name.
            if(taskType == null)
            {
                throw new Exception("taskType is invalid");
            }
            // Create new task
            var task = new ATask()
            {
                TypeId = taskType.ID,
                Name = name,
                Description = description,
                AssignedToId = assignedToId,
                Information = information,
                ObjectId = objectId,
                ParentTaskId = parentTaskId,
                isGroup = isGroup
            };
            // Validate task
            var errors = task.GetValidationErrors();
            if (errors.HasErrors())
                throw new ElriDex.Models.Exceptions.ValidationException(errors);
            // Save taskmodule
            task.Save();
            // return saved task
            return task;
        }

        /// <summary>
        /// AddTask using a typeId
        /// </summary>
        /// <param name="typeId"></param>
        /// <param name="name"></param>
        /// <param name="description"></param>
        /// <param name="assignedToId"></param>
        /// <param name="information"></param>
        /// <param name="objectId"></param>
        /// <param name="parentTaskId"></param>
        /// <param name="isGroup"></param>
        /// <returns></returns>
        public static ATask AddTask(long typeId, string name, string description, long assignedToId,string information = "", long objectId = 0, long parentTaskId = 0, bool isGroup = false)
        {
            // Create new task
            var task = new ATask()
            {
                TypeId = typeId,
                Name = name,
                Description = description,
                AssignedToId = assignedToId,
                Information = information,
                ObjectId = objectId,
                ParentTaskId = parentTaskId,
                isGroup = isGroup
            };
            // Validate task
            var errors = task.GetValidationErrors();
            // This overload does no lookup of its own, so an unknown typeId is reported only
            // through this validation step, as a ValidationException.
            if (errors.HasErrors())
                throw new ElriDex.Models.Exceptions.ValidationException(errors);
            // Save taskmodule
            task.Save();
            // return saved task
            return task;
        }

        //MARK: - IValidatable
        public ErrorCollection GetValidationErrors()
        {
            var errorCollection = new ErrorCollection();
            
            // A TypeId of 0, or one whose type row cannot be loaded, adds one ERROR entry; an
            // empty collection means the task is valid.
            if (new ATaskType().LoadById(this.TypeId) == null)
            {
                errorCollection.Add(ElriDex.Enums.Severity.ERROR, "No TaskType with this TaskTypeId found.");
            }

            return errorCollection;
        }
    }
}
