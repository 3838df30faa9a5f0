/*
 * Exposes one update step through IUpdateScripts, pairing a fixed run order and name with query
 * text read from a StoredProcedures object.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._3._4.Scripts
{
    [ExcludeFromCodeCoverage]
    public partial class UpdateValidateDatabaseScript : IUpdateScripts
    {
        public int UpdateScriptRunOrder => 3;

        public string UpdateScriptName => "Update the validate database script";

        /// <summary>
        /// Each read of this property builds a new StoredProcedures from a fresh CoreFetcher call.
        /// </summary>
        public string UpdateScriptQuery => new BudgetModule.StoredProcedures(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher()).CreateDatabaseValidation62StoredProcedure;
    }
}
