using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Lordenix.Helpers.Mef
{
  /// <summary>
  /// Ordered set of assemblies used to map implementing classes to the interfaces they implement.
  /// </summary>
  public class AssemblyList : IEnumerable<Assembly>
  {
    private readonly List<Assembly> _list = new List<Assembly>();

    public AssemblyList(params Assembly[] assemblies)
    {
      // Constructor input is added without the duplicate check that AddAssembly applies.
      _list.AddRange(assemblies);
    }

    public void AddAssembly(Assembly item)
    {
      if (!_list.Contains(item))
      {
        _list.Add(item);
      }
    }

    /// <summary>
    /// ToDictionary throws when one class matches more than one interface that passes the filter,
    /// since the class is the key. Interfaces that extend one are passed over, having no interface map.
    /// </summary>
    public Dictionary<Type, Type> GetMappings(Func<Type, Type> resolver, Func<Type, bool> filter)
    {
      return (from genericExportList in
    from assembly in this
    from x in
    from c in assembly.GetTypes()
    from i in c.GetInterfaces()
    select new { c, i }
                where filter.Invoke(x.i) && !x.c.IsInterface
                select new { ClassType = x.c.GetInterfaceMap(x.i).TargetType, InterfaceType = resolver.Invoke(x.i) }
              select genericExportList).ToDictionary(x => x.ClassType, z => z.InterfaceType);
    }

    public IDictionary<Type, Type> GetSingle(Type type, Func<Type, bool> filter)
    {
      return GetMappings(x => x, filter);
    }

    public Type GetInterface(Type objType)
    {
      // A class with several interfaces maps to the first of them, as the class is the key. The
      // indexer throws KeyNotFoundException if objType is not found in any listed assembly.
      return GetSingle(objType, x => x == objType.GetInterfaces().FirstOrDefault())[objType];
    }

    public Type GetObject(Type interfaceType)
    {
      // Single throws unless exactly one class implements interfaceType.
      return GetSingle(interfaceType, x => x == interfaceType).Single(x => x.Value == interfaceType).Key;
    }

    public IEnumerator<Assembly> GetEnumerator()
    {
      for (int i = 0; i < Count; i++) yield return _list[i];
    }

    public int Count
    {
      get { return _list.Count; }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
