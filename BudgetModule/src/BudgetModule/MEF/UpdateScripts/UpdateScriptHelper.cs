using System;
using System.Collections.Generic;
using System.Linq;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts
{
  /// <summary>
  /// Hands the module's update versions to the update manager.
  /// </summary>
  public static class UpdateScriptHelper
  {
    /// <summary>
    /// One instance of every update version in this assembly; the update manager orders them by
    /// DatabaseVersion.
    /// </summary>
    public static IList<IUpdateVersion> GetUpdateScripts()
    {
      return typeof(UpdateScriptHelper).Assembly.GetTypes()
        .Where(t => typeof(IUpdateVersion).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract)
        .Select(t => (IUpdateVersion)Activator.CreateInstance(t))
        .ToList();
    }
  }
}
