using System.Collections.Generic;

namespace Lordenix.Helpers.Update.Interfaces
{
    /// <summary>
    /// One script of an update version; scripts run in ascending UpdateScriptRunOrder.
    /// </summary>
    public interface IUpdateScripts
    {
        int UpdateScriptRunOrder { get; }

        string UpdateScriptName { get; }

        string UpdateScriptQuery { get; }

        Dictionary<string, object> Parameters { get; }
    }
}
