/*
 * Loads the library's DLLs from a module folder into the current app domain, then scans the loaded
 * assemblies whose full name starts with EvolutionLibrary and creates an instance of every type
 * assignable to the requested type. LoadAssemblies must run first so that the files on disk are
 * among the assemblies scanned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace EvolutionLibrary.Helpers
{
	internal static class AssemblyHelper
	{
		public static IEnumerable<T> GetInstances<T>()
		{
			var list = new List<T>();

			var loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies()
				.Where(x => x.FullName.StartsWith("EvolutionLibrary"));

			foreach (var assembly in loadedAssemblies)
			{
				foreach (var definedType in assembly.GetTypes())
				{
					if (typeof(T).IsAssignableFrom(definedType))
					{
						try
						{
							// Creates the type through a parameterless constructor; any type that
							// throws here, such as an abstract one, is skipped.
							var instance = (T)assembly.CreateInstance(definedType.FullName);
							list.Add(instance);

						}
						catch (Exception)
						{
						}
					}
				}
			}

			return list;
		}

		public static void LoadAssemblies(string modulePath)
		{
			if (!Directory.Exists(modulePath))
			{
				throw new DirectoryNotFoundException("Module path not existant!");
			}

			var libraryPath = Path.Combine(modulePath, "EvolutionLibrary");
			// The search covers the EvolutionLibrary subfolder and all folders below it; the
			// module path itself is only checked for existence.
			var assemblyFiles = Directory.GetFiles(libraryPath, "*.dll", SearchOption.AllDirectories);

			foreach (var assemblyFile in assemblyFiles)
			{
				var assemblyName = AssemblyName.GetAssemblyName(assemblyFile);
				AppDomain.CurrentDomain.Load(assemblyName);
			}
		}
	}
}
