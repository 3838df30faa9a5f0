/*
 * Builds an AssemblyList from given assemblies, from a supplied function, or by loading every
 * *.dll under the application base directory and its subfolders. When scanning, an optional path
 * filter picks the files, files that are not valid .NET images are skipped, and the executing
 * assembly is always added, with Union dropping duplicates.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Lordenix.Helpers.Mef
{
  public class AssemblyResolver
  {
    public AssemblyResolver(params Assembly[] assemblies) : this(() => assemblies)
    {
    }

    public AssemblyResolver(Func<Assembly[]> getList)
    {
      Assemblies = new AssemblyList(getList.Invoke());
    }

    public AssemblyResolver(Func<string, bool> searchFilter = null)
    {
      Assemblies = new AssemblyList(GetAssemblies(searchFilter));
    }

    public AssemblyList Assemblies { get; set; }

    public static Assembly[] GetReferencedAssemblies()
    {
      return AppDomain.CurrentDomain.GetAssemblies();
    }

    public Assembly[] GetAssemblies([Optional] Func<string, bool> searchFilter)
    {
      string[] enumerableFiles = Directory.GetFileSystemEntries(AppDomain.CurrentDomain.BaseDirectory, "*.dll", SearchOption.AllDirectories);
      return
          (searchFilter == null ? enumerableFiles : (enumerableFiles).Where(searchFilter).ToArray()).Select(TryLoadFrom)
            .Where(a => a != null)
            .Union(new[] { Assembly.GetExecutingAssembly() })
            .ToArray();
    }

    private static Assembly TryLoadFrom(string path)
    {
      try
      {
        return Assembly.LoadFrom(path);
      }
      catch (BadImageFormatException)
      {
        return null;
      }
    }
  }
}
