/*
 * Describes one update script by a fixed run order, a display name naming the
 * _as_DORDERA_ValidateDatabase6_2 stored procedure, and SQL text taken from a StoredProcedures
 * object.
 */
using Lordenix.Helpers.Update.Interfaces;
using Lordenix.Helpers.Update.Models;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._09.Scripts
{
    [ExcludeFromCodeCoverage]
    public partial class CreateValidateDatabase62StoredProcedure : IUpdateScripts
    {
        public int UpdateScriptRunOrder
        {
            get { return 7; }
        }

        public string UpdateScriptName
        {
            get { return "Create the _as_DORDERA_ValidateDatabase6_2 stored procedure"; }
        }

        /// <summary>
        /// Each read builds a new StoredProcedures from a fresh CoreFetcher call, so the query text
        /// is not cached.
        /// </summary>
        public string UpdateScriptQuery => new BudgetModule.StoredProcedures(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher()).CreateDatabaseValidation62StoredProcedure;
    }
}
