/*
 * Supplies module assemblies to Web API and to the AppDomain. GetAppDomainAssemblyResolver loads
 * every DLL under ~/Modules, including subfolders, into a static dictionary keyed by assembly full
 * name. It returns a handler that answers resolve requests from that dictionary. GetAssemblies
 * adds module, host and TorviVan assemblies to the default set so their controllers can be
 * discovered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Hosting;
using System.Web.Http.Dispatcher;
using ElriDex.MEF;
using ElriDex.MEF.Models;
using Lordenix.Helpers.Extentions;

namespace TorviVan.Helpers.MEF
{
    public class MefAssemblyResolver : DefaultAssembliesResolver
    {
        static Dictionary<string, Assembly> mefAssemblies = new Dictionary<string, Assembly>();

        static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            return mefAssemblies.FirstOrDefault(kvp =>
                kvp.Key == args.Name ||
                kvp.Key.Split(',')[0] == args.Name
             ).Value;
        }

        public static ResolveEventHandler GetAppDomainAssemblyResolver()
        {
            var moduleDirInfo = new System.IO.DirectoryInfo(HostingEnvironment.MapPath("~/Modules"));
            // Loading happens only while the dictionary is empty, so later calls reuse the first
            // set of loaded assemblies.
            if (mefAssemblies == null || !mefAssemblies.Any())
            {
                mefAssemblies = moduleDirInfo.GetFiles("*.dll", System.IO.SearchOption.AllDirectories)
                    .DistinctBy(af => AssemblyName.GetAssemblyName(af.FullName).FullName)
                    .ToDictionary(af => AssemblyName.GetAssemblyName(af.FullName).FullName,
                        af => Assembly.LoadFile(af.FullName));
            }

            return CurrentDomain_AssemblyResolve;
        }

        public override ICollection<Assembly> GetAssemblies()
        {
            var resolvedAssemblies = base.GetAssemblies();
            var collection = new List<Assembly>(resolvedAssemblies);
            var appType = HttpContext.Current?.ApplicationInstance?.GetType();
            if (appType != null)
            {
                var baseType = Assembly.GetAssembly(appType.BaseType);
                var assemblyPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bin",
                    System.IO.Path.GetFileName(baseType.Location));
                foreach (ModuleInfo info in MefWebApiHelper.ModuleInfos)
                {
                    collection.Add(info.Assembly);
                }
                var asmb = Assembly.LoadFrom(assemblyPath);
                collection.Add(asmb);

                asmb = Assembly.LoadFrom(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(assemblyPath),
                    "TorviVan.dll"));
                collection.Add(asmb);
            }

            // Distinct removes assemblies that were already in the default set or were added
            // twice.
            return collection.Distinct().ToList();
        }
    }
}
