/*
 * Drives the task module's Web API controllers over the in-memory database. The constructor points
 * the model-core fetcher at this test's database, so controllers created without arguments read
 * and write it. The tests check the module's MEF export, that adding the same task type twice
 * stores one row, that Web API can bind every parameter of AddTask, and that GetAllTasks lists
 * only the current user's non-group tasks.
 */
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using ElriDex.Enums;
using ElriDex.MEF;
using Lordenix.Helpers;
using Lordenix.Security.UserManagement;
using Moq;
using Program.Tests.Reports;
using TaskModule.API;
using Xunit;

namespace Program.Tests.TaskApi
{
    /// <summary>
    /// Tasks and task types through the task module's controllers, on the in-memory database.
    /// </summary>
    [Collection("Reports")]
    public class TaskApiTests
    {
        private readonly InMemoryDatabase db = new InMemoryDatabase();

        public TaskApiTests()
        {
            ModelCoreProviderHelper.CoreFetcher = () => db.Core;
        }

        [Fact]
        public void Module_IsExportedForTheProgramToCompose()
        {
            // A catalog over the module assembly alone must yield a MefModule export whose module
            // type is the task module.
            using (var container = new CompositionContainer(new AssemblyCatalog(typeof(TaskModule.API.MEF.MefModule).Assembly)))
            {
                Assert.Contains(container.GetExportedValues<IMefModule>(), m => m is TaskModule.API.MEF.MefModule && m.ModuleType == Module.TaskModule);
            }
        }

        [Fact]
        public void AddTaskType_AddsANameOnce()
        {
            var controller = new TaskTypeController();

            var first = controller.AddTaskType("Inspection").Content.ReadAsStringAsync().Result;
            // The second add of the same name must return the same response body and leave only
            // one row.
            var second = controller.AddTaskType("Inspection").Content.ReadAsStringAsync().Result;

            Assert.Equal(first, second);
            Assert.Equal("Inspection", db.Rows("_as_TM_TaskType").Single()["Name"]);
        }

        [Fact]
        public void AddTask_BindsEveryParameterOfTheRequest()
        {
            var config = new HttpConfiguration();
            var action = new ReflectedHttpActionDescriptor(new HttpControllerDescriptor(config, "ATask", typeof(ATaskController)), typeof(ATaskController).GetMethod("AddTask"));

            // Uses Web API's default action value binder. An invalid binding's ErrorMessage
            // becomes the assertion message, so a failure names the parameter that cannot be
            // bound.
            Assert.All(config.Services.GetActionValueBinder().GetBinding(action).ParameterBindings, binding => Assert.True(binding.IsValid, binding.ErrorMessage));
        }

        [Fact]
        public void GetAllTasks_ListsOnlyTheCallersOwnTasks()
        {
            db.Add("_as_TM_Task", new { Name = "TaskMine", AssignedToId = 7L, isGroup = false });
            db.Add("_as_TM_Task", new { Name = "TaskTheirs", AssignedToId = 8L, isGroup = false });
            // This task is assigned to user 7 but marked as a group, so it must be left out even
            // though the assignee matches.
            db.Add("_as_TM_Task", new { Name = "TaskShared", AssignedToId = 7L, isGroup = true });
            var user = new Mock<IUser>();
            user.Setup(u => u.ID).Returns(7);
            db.Core.CurrentUser = user.Object;
            // The core is placed in HttpContext.Current.Items under LordenixCore for the
            // controller. The context is cleared in finally so it cannot reach later tests, which
            // run one at a time.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/api/Task/GetAllTasks", ""), new HttpResponse(TextWriter.Null));
            HttpContext.Current.Items["LordenixCore"] = db.Core;
            try
            {
                var body = new ATaskController().GetAllTasks().Content.ReadAsStringAsync().Result;

                Assert.Contains("TaskMine", body);
                Assert.DoesNotContain("TaskTheirs", body);
                Assert.DoesNotContain("TaskShared", body);
            }
            finally
            {
                HttpContext.Current = null;
            }
        }
    }
}
