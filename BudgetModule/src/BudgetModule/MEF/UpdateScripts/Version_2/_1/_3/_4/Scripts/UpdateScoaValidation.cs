/*
 * An update script that recreates the validation switch procedure, reading its creation SQL from
 * StoredProcedures on the current core; it runs seventh in its version's order and takes no
 * parameters.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._3._4.Scripts
{
    /// <summary>
    /// Creates _as_sp_ValidationSwitchScript again after DropStoredProcedures (run order 2) dropped it.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class UpdateScoaValidation : IUpdateScripts
    {
        public int UpdateScriptRunOrder => 7;

        public string UpdateScriptName => "Update the stored procedure _as_sp_ValidationSwitchScript";

        /// <summary>
        /// Each read of this property builds a new StoredProcedures on the current core, so the SQL
        /// is fetched fresh every time.
        /// </summary>
        public string UpdateScriptQuery => new StoredProcedures(ModelCoreProviderHelper.CoreFetcher()).CreateValidationSwitchScript;

        public Dictionary<string, object> Parameters => new Dictionary<string, object>();
    }
}
