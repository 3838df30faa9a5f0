/*
 * Registers the task module with a MEF host and declares its permissions. The host finds MefModule
 * through its IMefModule export; Install composes this instance's imports and then constructs one
 * ATask and one ATaskType bound to the installation's core.
 */
using ElriDex.Enums;
using ElriDex.MEF;
using ElriDex.UserModule.Models.Permission;
using Lordenix.Helpers;
using System.ComponentModel.Composition;
using TaskModule.BLL.Models;

namespace TaskModule.API.MEF
{
    [Export(typeof(IMefModule))]
    public class MefModule : IMefModule
    {
        public Module ModuleType => Module.TaskModule;

        public void Initialize(MefInstallationContext context)
        {

        }

        public void Install(MefInstallationContext context)
        {
            CompositionHelper.MefCompose(this);
            CreateTables(context.Core);
        }

        private void CreateTables(Lordenix.LordenixCore core)
        {
            // The instances are discarded, so any effect comes from their constructors.
            new ATask(core);
            new ATaskType(core);
        }
    }

    class Permissions : PermissionModel
    {
        /// <summary>
        /// These are constants because attribute arguments must be compile-time values; the
        /// controllers pass them to Authorization.
        /// </summary>
        public const string TASK_ALL = "6044a67c-0276-47ca-9ee7-024f7dba21fd";
        public const string TASK_OWN = "befb427d-b5b5-4062-ac55-2a3f7f07f806";

        public Permissions()
        {
            AddPermissionGroup(new PermissionGroup("TaskModule"))
                .AddPermissionGroup(new PermissionGroup("Task"))
                    .AddPermission(new Permission(TASK_ALL, "TASK_ALL", "All tasks"))
                    .AddPermission(new Permission(TASK_OWN, "TASK_OWN", "Own tasks"));
        }
    }
}
