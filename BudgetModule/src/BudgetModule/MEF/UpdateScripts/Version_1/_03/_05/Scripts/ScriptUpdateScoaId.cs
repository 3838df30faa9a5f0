/*
 * Sets ScoaVersionId to 2 on each _as_DORDERA_Sdbip row where it is NULL. Rows that already hold a
 * version are left unchanged.
 */
using Lordenix.Helpers.Update.Interfaces;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._03._05.Scripts
{
    [ExcludeFromCodeCoverage]
    public class ScriptUpdateScoaId : IUpdateScripts
    {
        /// <summary>
        /// Run order 1 places this ahead of the three breakdown scripts of the same version.
        /// </summary>
        public int UpdateScriptRunOrder => 1;
        public string UpdateScriptName => "Update mSCOA Id on SDBIP";
        public string UpdateScriptQuery => @"
UPDATE _as_DORDERA_Sdbip
  SET ScoaVersionId = 2   
WHERE ScoaVersionId IS NULL
";
        public Dictionary<string, object> Parameters => new();
    }
}
