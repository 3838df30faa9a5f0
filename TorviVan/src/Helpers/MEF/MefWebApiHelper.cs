/*
 * Discovers module assemblies and runs their setup. The constructor first records every DLL under
 * the module folder, then adds Bin DLLs that contain an IMefModule type and are not already
 * recorded. Both lists go into the static ModuleInfos list, which other MEF helpers read, and each
 * new instance appends to it again. InitModules composes this instance to fill MefModules,
 * installs every module, and only then initializes them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using Lordenix;
using ElriDex.MEF;
using ElriDex.MEF.Models;
using Lordenix.Helpers;

namespace TorviVan.Helpers.MEF
{
    public class MefWebApiHelper
    {
        public static List<ModuleInfo> ModuleInfos { get; set; } = new List<ModuleInfo>();
        [ImportMany(typeof(IMefModule))]
        protected IEnumerable<IMefModule> MefModules;
        public readonly string ModulePath;
        public static event EventHandler MefModulesInitialized;

        public MefWebApiHelper()
        {
            // The constructor fills the static list, so it must run before any code that reads
            // ModuleInfos.
            ModulePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CompositionHelper.ModuleFolderName);
            GetMefModules();
            GetBinModules();
        }

        private void GetBinModules()
        {
            var binPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bin");
            if (!Directory.Exists(binPath))
                return;

            // Filtering is a substring test on the full path, so a file such as
            // "Bin\MySystemTools.dll", or any file in a folder whose name contains one of these
            // words, is skipped.
            var files = Directory.GetFiles(binPath, "*.dll", SearchOption.AllDirectories).Where(fn =>
                !fn.Contains("DevExpress") &&
                !fn.Contains("Microsoft") &&
                !fn.Contains("System") &&
                !fn.Contains("Hangfire") &&
                !fn.Contains("Newtonsoft") &&
                !fn.Contains("StackExchange") &&
                !fn.Contains("EntityFramework")
            );
            foreach (var filename in files)
            {
                try
                {
                    var assembly = Assembly.LoadFrom(filename);
                    if (assembly.GetTypes().Where(i => typeof(IMefModule).IsAssignableFrom(i)).Any() &&
                        ModuleInfos.FindAll(mi => mi.Assembly.FullName == assembly.FullName).Count == 0)
                        ModuleInfos.Add(new ModuleInfo(assembly.FullName, filename));
                }
                catch (System.Exception e)
                {
                    e.LogException(null, true, null);
                }
            }
        }

        private void GetMefModules()
        {
            if (!Directory.Exists(ModulePath))
                return;
            
            var allModulePathFiles = Directory.GetFiles(ModulePath, "*.dll", SearchOption.AllDirectories);
            foreach (var file in allModulePathFiles)
            {
                // The module name is the name of the folder that holds the DLL; every DLL in that
                // folder gets its own entry. A load or type failure is logged and that file skipped.
                var moduleInfo = new DirectoryInfo(file).Parent;
                if (moduleInfo != null)
                {
                    string moduleName = moduleInfo.Name;
                    try
                    {
                        ModuleInfos.Add(new ModuleInfo(moduleName, file));
                    }
                    catch (System.Exception e)
                    {
                        e.LogException(null, true, null);
                    }
                }
            }
        }

        public void InitModules(LordenixCore lordenixCore)
        {
            // Composition fills MefModules through its ImportMany attribute.
            CompositionHelper.MefCompose(this);
            // When composition yields no modules, nothing is installed and the event is not
            // raised.
            if (MefModules == null || !MefModules.Any())
                return;
            var installationContext = new MefInstallationContext(lordenixCore);
            // Every module finishes Install before any module's Initialize runs, so Initialize can
            // depend on another module's installation.
            foreach (IMefModule module in MefModules)
            {
                module.Install(installationContext);
            }
            foreach (IMefModule module in MefModules)
            {
                module.Initialize(installationContext);
            }
            // The static event is raised with a null sender, after all modules have both installed
            // and initialized.
            MefModulesInitialized?.Invoke(null, new System.EventArgs());
        }
    }
}
