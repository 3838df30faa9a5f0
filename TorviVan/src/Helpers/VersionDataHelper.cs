/*
 * Reports the name, full name, version and a Lordenix flag for each assembly loaded in the current
 * application domain.
 */
using TorviVan.Structs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TorviVan.Helpers
{
    public class VersionDataHelper
    {
        public IEnumerable<VersionData> GetVersions()
        {
            // Only assemblies already loaded at the time of the call are listed; the VersionData
            // objects are built lazily as the result is enumerated.
            return AppDomain.CurrentDomain.GetAssemblies()
            .Select(A =>
              new VersionData(A.GetName().Name, A.FullName, A.GetName().Version.ToString(), IsLordenixDll(A))
            ).AsEnumerable();
        }

        /// <summary>
        /// True for the Lordenix2 assembly itself or for any assembly that references it directly.
        /// </summary>
        public bool IsLordenixDll(Assembly assembly)
        {
            if (assembly.GetName().Name == "Lordenix2")
            {
                return true;
            }

            // Compares simple names only, ignoring version.
            return assembly.GetReferencedAssemblies().Select(name => name.Name).Contains("Lordenix2");
        }
    }
}
