/*
 * Tests the task module's business rules directly against the in-memory database, and the
 * constructor routes the model-core fetcher to it. The rules covered are: adding a task by type
 * name, completing a parent when its last open child completes, deleting children only for the
 * assignee, ignoring missing task IDs, and refusing to delete a task type that is still in use.
 */
using System;
using System.Linq;
using Lordenix.Helpers;
using Program.Tests.Reports;
using TaskModule.BLL.Models;
using TaskModule.BLL.Services;
using Xunit;

namespace Program.Tests.Tasks
{
    /// <summary>
    /// The rules of tasks and task types (TaskModule.BLL) on the in-memory database.
    /// </summary>
    [Collection("Reports")]
    public class TaskRulesTests
    {
        private readonly InMemoryDatabase db = new InMemoryDatabase();

        public TaskRulesTests()
        {
            ModelCoreProviderHelper.CoreFetcher = () => db.Core;
        }

        [Fact]
        public void AddTask_ByTypeName_NeedsAKnownType()
        {
            var typeId = db.Add("_as_TM_TaskType", new { Name = "Inspection" });

            var task = ATask.AddTask("Inspection", "Check pumps", "", 7);

            Assert.Equal(typeId, task.TypeId);
            Assert.Single(db.Rows("_as_TM_Task"));
            // An unknown type name throws a plain Exception. The row count stays at one, so
            // nothing is inserted before the type lookup fails.
            Assert.Throws<Exception>(() => ATask.AddTask("Unknown", "Other", "", 7));
            Assert.Single(db.Rows("_as_TM_Task"));
        }

        [Fact]
        public void CompletingTheLastOpenChild_CompletesTheParent()
        {
            var due = new DateTime(2026, 6, 30);
            // Here CompletedById 0 is the not-yet-completed state that the test expects to change
            // to 7. The Done child already carries 7, so Open is the last open child.
            var parent = db.Add("_as_TM_Task", new { Name = "Parent", AssignedToId = 7L, isGroup = false, ParentTaskId = 0L, CompletedById = 0L, DueDate = due, CompletedDate = due, Information = "", Description = "" });
            db.Add("_as_TM_Task", new { Name = "Done", AssignedToId = 7L, isGroup = false, ParentTaskId = parent, CompletedById = 7L, DueDate = due, CompletedDate = due, Information = "", Description = "" });
            var open = db.Add("_as_TM_Task", new { Name = "Open", AssignedToId = 7L, isGroup = false, ParentTaskId = parent, CompletedById = 0L, DueDate = due, CompletedDate = due, Information = "", Description = "" });

            // Completing Open leaves no open child under the parent, so the parent's CompletedById
            // must become the completing user 7.
            Assert.True(new ATaskService().CompleteTask(open, true, 7).Data);

            Assert.Equal(7L, Convert.ToInt64(Row(parent)["CompletedById"]));
        }

        /// <summary>
        /// When assignee 7 deletes the parent, the child goes too and 0 rows are left. User 8 is
        /// not the assignee, so both rows stay.
        /// </summary>
        [Theory]
        [InlineData(7L, 0)]
        [InlineData(8L, 2)]
        public void DeletingATask_TakesItsChildren_OnlyForTheAssignee(long userId, int rowsLeft)
        {
            var parent = db.Add("_as_TM_Task", new { Name = "Parent", AssignedToId = 7L, isGroup = false, ParentTaskId = 0L });
            db.Add("_as_TM_Task", new { Name = "Child", AssignedToId = 7L, isGroup = false, ParentTaskId = parent });

            new ATaskService().Delete(parent, userId);

            Assert.Equal(rowsLeft, db.Rows("_as_TM_Task").Count);
        }

        [Fact]
        public void AMissingTask_IsNeitherDeletedNorCompleted()
        {
            db.Add("_as_TM_Task", new { Name = "Other", AssignedToId = 7L, isGroup = false, ParentTaskId = 0L });

            // ID 999 matches no row. Delete returns null data and CompleteTask returns false, and
            // the unrelated row survives both calls.
            Assert.Null(new ATaskService().Delete(999, 7).Data);
            Assert.False(new ATaskService().CompleteTask(999, true, 7).Data);
            Assert.Single(db.Rows("_as_TM_Task"));
        }

        [Fact]
        public void ATaskTypeWithTasks_IsNotDeleted()
        {
            var used = db.Add("_as_TM_TaskType", new { Name = "Used" });
            var unused = db.Add("_as_TM_TaskType", new { Name = "Unused" });
            db.Add("_as_TM_Task", new { Name = "Task", TypeId = used, AssignedToId = 7L });
            var service = new ATaskTypeService();

            // A type referenced by a task's TypeId reports invalid and keeps its row, while the
            // unused type is removed.
            Assert.False(service.Delete(used).Valid);
            Assert.True(service.Delete(unused).Valid);

            Assert.Equal(new[] { "Used" }, db.Rows("_as_TM_TaskType").Select(r => (string)r["Name"]).ToArray());
        }

        /// <summary>
        /// Convert.ToInt64 compares the stored ID whatever its boxed numeric type. Single throws if
        /// the ID is absent or appears twice.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, object> Row(long id)
        {
            return db.Rows("_as_TM_Task").Single(r => Convert.ToInt64(r["ID"]) == id);
        }
    }
}
