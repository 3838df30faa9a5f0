/*
 * Builds MEF composition containers from assemblies on disk and composes parts against them.
 * GetDefaultContainer collects the web project's assemblies from Bin under ASP.NET, the
 * AdditionalProjects files, the module subfolders and the entry assembly. GetHangfireContainer
 * collects only the configured app assembly and the module subfolders, and both use
 * AddModulesToCatalog for the modules. The compose methods build a fresh container on each call,
 * while GetService reads from a container the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Web;

namespace Lordenix.Helpers
{
    ///ADVICE: USE GetEntryAssembly ONLY IF YOU EXACTLY KNOW WHAT ASSEMBLY IS IT

    [ExcludeFromCodeCoverage]
    public static class CompositionHelper
    {
        /// <summary>
        /// File names resolved against Bin under ASP.NET, else against the base directory; read
        /// each time a default container is built.
        /// </summary>
        public static List<string> AdditionalProjects { get; set; } = new List<string>();
        /// <summary>
        /// Folder under the base directory whose immediate subfolders are loaded as modules.
        /// </summary>
        public static string ModuleFolderName { get; set; } = "Modules";

        public static CompositionContainer GetDefaultContainer()
        {
            AggregateCatalog catalog = new AggregateCatalog();

            var location = AppDomain.CurrentDomain.BaseDirectory;

            if (HttpContext.Current?.ApplicationInstance != null)
            {
                location = Path.Combine(location, "Bin");
                // The application instance's base type is the app's own application class, so this
                // yields the web project's assembly.
                var webAssembly = Assembly.GetAssembly(HttpContext.Current.ApplicationInstance.GetType().BaseType);
                // Only the file name is kept, so the catalog reads the copy in Bin rather than the
                // loaded assembly's own location.
                var outputWebAssembly = Path.Combine(location, Path.GetFileName(webAssembly.Location));

                if (File.Exists(outputWebAssembly))
                {
                    catalog.Catalogs.Add(new AssemblyCatalog(outputWebAssembly));
                }

                string webDll = Path.Combine(Path.GetDirectoryName(outputWebAssembly), "Lordenix.Web.dll");
                if (File.Exists(webDll))
                {
                    catalog.Catalogs.Add(new AssemblyCatalog(webDll));
                }

                string webApiDll = Path.Combine(Path.GetDirectoryName(outputWebAssembly), "TorviVan.dll");
                if (File.Exists(webApiDll))
                {
                    catalog.Catalogs.Add(new AssemblyCatalog(webApiDll));
                }

                // if lordenix is running as aspnet application bin folder would be included automatically
                // AggregateCatalog - includes Lordenix.Web.dll in Web
            }

            foreach (var project in AdditionalProjects)
            {
                var externalWebDll = Path.Combine(location, project);
                catalog.Catalogs.Add(new AssemblyCatalog(externalWebDll));
            }

            AddModulesToCatalog(catalog);

            // Added only when the process has a managed entry assembly.
            if (Assembly.GetEntryAssembly() != null)
            {
                catalog.Catalogs.Add(new AssemblyCatalog(Assembly.GetEntryAssembly()));
            }

            var container = new CompositionContainer(catalog);

            return container;
        }

        public static CompositionContainer GetHangfireContainer()
        {
            AggregateCatalog catalog = new AggregateCatalog();

            var appName = ConfigurationManager.AppSettings.Get("appName");

            // With appName "Shop" this is BaseDirectory\Bin\Shop.dll; a missing setting gives
            // Bin\.dll, which fails the existence check and leaves only the modules.
            var location = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bin", appName + ".dll");
            if (File.Exists(location))
            {
                catalog.Catalogs.Add(new AssemblyCatalog(location));
            }

            AddModulesToCatalog(catalog);

            var container = new CompositionContainer(catalog);

            return container;
        }

        private static void AddModulesToCatalog(AggregateCatalog catalog)
        {
            var externalModulesDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ModuleFolderName);

            if (Directory.Exists(externalModulesDir))
            {
                // Each immediate subfolder gets its own DirectoryCatalog; files lying directly in
                // the module folder are not loaded.
                foreach (var folder in Directory.EnumerateDirectories(externalModulesDir))
                {
                    catalog.Catalogs.Add(new DirectoryCatalog(folder));
                }
            }
        }

        public static object GetService(CompositionContainer container, Type serviceType)
        {
            if (serviceType == null)
            {
                return null;
            }

            // Uses MEF's contract name for the type, so it matches a plain [Export] of
            // serviceType; the result is null when nothing matches, and an exception is thrown
            // when several do.
            var name = AttributedModelServices.GetContractName(serviceType);
            return container.GetExportedValueOrDefault<object>(name);
        }

        public static void MefCompose(params object[] attributedParts)
        {
            // A new container is built per call, so each call rescans disk; it is not kept after
            // the parts' imports are filled.
            CompositionContainer container = GetDefaultContainer();
            AttributedModelServices.ComposeParts(container, attributedParts);
        }

        public static void HangfireCompose(params object[] attributedParts)
        {
            CompositionContainer container = GetHangfireContainer();
            AttributedModelServices.ComposeParts(container, attributedParts);
        }
    }
}
