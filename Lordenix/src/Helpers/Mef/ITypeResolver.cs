/*
 * Gives a type for the type asked, with a string filter for assemblies.
 */
using System;

namespace Lordenix.Helpers.Mef
{
  public interface ITypeResolver
  {
    Type Get(Type i);

    Func<string, bool> AssemblyFilter { get; set; }
  }
}
