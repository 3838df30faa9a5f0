/*
 * Builds a single static MEF container from the host application's own DLL in Bin and from named
 * subfolders under Modules. Compose must run once, during a request, before the lookup methods are
 * used, because they read the static container. After the first call, later Compose calls are
 * ignored, even with different folders. GetControllerInstance picks an exported controller by
 * matching the full name of its runtime type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Mvc;

namespace TorviVan.Helpers.MEF
{
    public static class Bootstrapper
    {
        private static CompositionContainer CompositionContainer;
        private static bool IsLoaded= false;

        public static void Compose(IEnumerable<string> pluginFolders)
        {
            if (IsLoaded)
            {
                return;
            }
            var catalog = new System.ComponentModel.Composition.Hosting.AggregateCatalog();
            // HttpContext.Current must be non-null here, and the assembly taken is the one that
            // declares the application class's base type.
            var assembly = Assembly.GetAssembly(HttpContext.Current.ApplicationInstance.GetType().BaseType);
            // Only the file named after that assembly, such as "MyApp.dll", is taken from Bin.
            var directoryCatalog = new System.ComponentModel.Composition.Hosting.DirectoryCatalog(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "Bin"), assembly.GetName().Name + ".dll");
            catalog.Catalogs.Add(directoryCatalog);
            foreach (var plugInFolder in pluginFolders)
            {
                var modulesDirectoryCatalog =
                    new System.ComponentModel.Composition.Hosting.DirectoryCatalog(Path.Combine(
                        AppDomain.CurrentDomain.BaseDirectory,"Modules", plugInFolder));
                catalog.Catalogs.Add(modulesDirectoryCatalog);
            }

            CompositionContainer = new CompositionContainer(catalog);
            CompositionContainer.ComposeParts();
            IsLoaded = true;
        }

        public static IEnumerable<Lazy<object, object>> test(Type t)
        {
            return CompositionContainer.GetExports(t, null, null);
        }

        public static IController GetControllerInstance(Type controllerType)
        {
            var importController =
                CompositionContainer.GetExports<IController>().FirstOrDefault(e =>
                    e.Value.GetType().FullName == controllerType.FullName);
            if (importController != null)
            {
                return importController.Value;
            }

            return null;
        }
    }
}
