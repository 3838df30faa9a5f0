/*
 * On Initialize, scans the assemblies allowed by the resolver's AssemblyFilter for generic
 * interfaces carrying exactly InheritedExportAttribute. It then registers each implementing class
 * with the MefContrib generics registry under the interface type the resolver derives.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using MefContrib.Hosting.Generics;

namespace Lordenix.Helpers.Mef
{
  [Export(typeof(IGenericContractRegistry))]
  public class GenericContractRegistry : GenericContractRegistryBase
  {
    private readonly ITypeResolver _resolver;

    public GenericContractRegistry(ITypeResolver resolver)
    {
      _resolver = resolver;
    }

    protected override void Initialize()
    {
      RegisterAll(i => i.IsGenericType && i.GetCustomAttributes(false).Any(x => x.GetType() == typeof(InheritedExportAttribute)));
    }

    private void RegisterAll(Func<Type, bool> filter)
    {
      var assemblyResolver = new AssemblyResolver(_resolver.AssemblyFilter);
      foreach (var type in assemblyResolver.Assemblies.GetMappings(x => _resolver.Get(x), filter))
      {
        Register(type.Value, type.Key);
      }
    }
  }
}
