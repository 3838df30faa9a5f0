/*
 * Wraps ATask operations in ActionResult values for callers acting on behalf of an authenticated
 * user. Both Save overloads return a failed result for a null task or for validation errors
 * instead of throwing, while AddTask lets exceptions from ATask escape. Delete and CompleteTask
 * load the task, require CheckIfAllowed for the user, and then walk the ParentTaskId tree. Delete
 * recurses through every descendant, while CompleteTask touches only direct children and the
 * immediate parent.
 */
using System;
using System.Collections.Generic;
using Lordenix;
using ElriDex.Models;
using Lordenix.Helpers.Extentions;
using TaskModule.BLL.Models;
using ElriDex.Helpers;

namespace TaskModule.BLL.Services
{
    public class ATaskService
    {
        /// <summary>
        /// Saves a new Object
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        public ActionResult<ATask> Save(ATask task)
        {
            if (task == null)
                return ActionResultHelpers.ReturnFailedException<ATask>(null, new ArgumentNullException("task"));
            ErrorCollection errors = task.GetValidationErrors();
            if (errors.HasErrors())
                return ActionResultHelpers.ReturnFailedErrorCollection<ATask>(task, errors);
            task.Save();
            return ActionResultHelpers.ReturnValid<ATask>(task);
        }

        public ActionResult<ATask> Save(long id, ATask task)
        {
            if (task == null)
                return ActionResultHelpers.ReturnFailedException<ATask>(null, new ArgumentNullException("task"));
            ErrorCollection errors = task.GetValidationErrors();
            if (errors.HasErrors())
                return ActionResultHelpers.ReturnFailedErrorCollection<ATask>(task, errors);
            // Put writes id into task itself and saves it, so the returned task carries that id;
            // the throwaway instance only supplies the method.
            var taskToPut = new ATask();
            taskToPut.Put(id, task);
            return ActionResultHelpers.ReturnValid<ATask>(task);
        }

        public ActionResult<ATask> Delete(long id, long authenticatedUserId)
        {
            var taskToDelete = new ATask().LoadById(id);

            // If the task is missing or the user is refused, deletion is skipped, yet the result
            // below is still built with ReturnValid and carries the loaded task or null.
            if (taskToDelete?.CheckIfAllowed(authenticatedUserId) ?? false)               
            {
                //delete children
                var toSearch = new ATask();
                var arguments = new Dictionary<string, object> {
                {"ParentTaskId", id}
            };

                // Each child passes through Delete recursively, so grandchildren are handled first
                // and each child must pass CheckIfAllowed on its own; a child assigned to another
                // user stays in place.
                foreach (ATask childTask in toSearch.GetList<ATask>(arguments))
                {
                    Delete(childTask.ID, authenticatedUserId);
                }
                
                // The parent row is deleted only after all its children have been processed.
                taskToDelete.Delete();
            }
            return ActionResultHelpers.ReturnValid<ATask>(taskToDelete);
        }

        public ActionResult<IEnumerable<ATask>> GetAllTasks(long authenticatedUserId)
        {
            // Returns only non-group tasks assigned to this user, which is the same set that
            // CheckIfAllowed would accept.
            return ActionResultHelpers.ReturnValid<IEnumerable<ATask>>(new ATask().GetList<ATask>(new Dictionary<string, object> {{"AssignedToId", authenticatedUserId}, {"isGroup",0 } }));
        }

        public ActionResult<bool> AddTask(long taskTypeId, string name, string description, long assignedToId, long parentTaskId = 0)
        {
            var taskType = new ATaskType().LoadById(taskTypeId);

            // The type is checked here as well as in ATask validation; both failures surface as
            // exceptions, and when the call succeeds the result is always true.
            if (taskType == null)
                throw new Exception("The taskType for this taskTypeId cant be found");

            var task = ATask.AddTask(taskTypeId, name, description, assignedToId, "", 0, parentTaskId);
            return ActionResultHelpers.ReturnValid<bool>(true);
        }

        public ActionResult<bool> CompleteTask(long taskId, bool completed, long authenticatedUserId)
        {       
            var success = false;
            var task = new ATask().LoadById(taskId);

            if (task?.CheckIfAllowed(authenticatedUserId) ?? false)
            {
                //toggle it complete or incomplete
                task.CompletedDate = completed ? DateTime.Now : default(DateTime);
                // Uncompleting resets both fields to their defaults. The parent check below treats
                // a CompletedById of 0 as incomplete, so completion by a user id of 0 would also
                // count as incomplete.
                task.CompletedById = completed ? authenticatedUserId : 0;
                // Saving before the sibling query below lets that query see this task as completed
                // when it reads the stored rows.
                task.Save();

                //loop through the children tasks
                var toSearch = new ATask();
                var arguments = new Dictionary<string, object> {
                {"ParentTaskId", taskId}
                };

                // Only direct children are updated, so grandchildren keep their state; the
                // children are changed without any CheckIfAllowed check.
                foreach (ATask childTask in toSearch.GetList<ATask>(arguments))
                {
                    childTask.CompletedDate = completed ? DateTime.Now : default(DateTime);
                    childTask.CompletedById = completed ? authenticatedUserId : 0;
                    childTask.Save();
                }
                
                //check if it has a parent then check if all the other parentTasks are completed
                if (task.ParentTaskId != 0)
                {               
                    var parentTask = new ATask().LoadById(task.ParentTaskId);

                    if(parentTask != null)
                    {
                        // Uncompleting any child reopens its parent, whatever state the other
                        // children are in.
                        if (!completed)
                        {
                            parentTask.CompletedById = 0;
                            parentTask.CompletedDate = new DateTime();
                        }
                        else
                        {
                            var complete = true;
                            toSearch = new ATask();
                            arguments = new Dictionary<string, object> {
                                {"ParentTaskId", parentTask.ID}
                            };

                            //check if all the child tasks of the parent are completed
                            foreach (ATask childTask in toSearch.GetList<ATask>(arguments))
                            {
                                // Example: a parent has children A and B, and B is already done.
                                // Completing A leaves no child at 0, so this user marks the parent
                                // complete. If B is still open, the loop breaks and the parent is
                                // saved unchanged.
                                if (childTask.CompletedById == 0)
                                {
                                    complete = false;
                                    break;
                                }
                            }

                            //if all the tasks are completed then mark the parent as complete
                            if (complete)
                            {
                                parentTask.CompletedById = authenticatedUserId;
                                parentTask.CompletedDate = DateTime.Now;
                            }
                        }

                        parentTask.Save();
                    }
                    
                    
                }

                // success stays false only when the task was missing or the user was refused;
                // completion changes propagate no further than the immediate parent.
                success = true;
            }

            return ActionResultHelpers.ReturnValid<bool>(success);
        }
    }
}
