/*
 * Exposes, as an update script, a run position, a display name and SQL text read from a
 * StoredProcedures instance built over the core fetcher.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._13.Scripts
{
    [ExcludeFromCodeCoverage]
    public partial class CreateValidateDatabase62StoredProcedure : IUpdateScripts
    {
        public int UpdateScriptRunOrder => 3;
        public string UpdateScriptName => $"Create the _as_DORDERA_ValidateDatabase6_2 stored procedure";

        /// <summary>
        /// This is expression-bodied, so each read builds a new StoredProcedures instance and calls
        /// the core fetcher again.
        /// </summary>
        public string UpdateScriptQuery => new BudgetModule.StoredProcedures(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher()).CreateDatabaseValidation62StoredProcedure;
    }
}
