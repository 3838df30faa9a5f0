/*
 * Maps a type to the one named by its namespace and Name in the same assembly, so closed
 * IRepo<Order> yields open IRepo<>, since Name keeps only the arity suffix.
 */
using System;
using System.Reflection;

namespace Lordenix.Helpers.Mef
{
  public class TypeResolver : ITypeResolver
  {
    public TypeResolver(Func<string, bool> assemblyFilter)
    {
      AssemblyFilter = assemblyFilter;
    }

    public Type Get(Type i)
    {
      return Type.GetType(Assembly.CreateQualifiedName(i.Assembly.FullName, string.Format("{0}.{1}", i.Namespace, i.Name)));
    }

    public Func<string, bool> AssemblyFilter { get; set; }
  }
}
