/*
 * Supplies one update step through IUpdateScripts: a fixed run order of 7, a descriptive name, and
 * its query text.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._09._10.Scripts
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
        /// Builds a new StoredProcedures instance from CoreFetcher() on every read and returns only
        /// its CreateDatabaseValidation62StoredProcedure text.
        /// </summary>
        public string UpdateScriptQuery => new BudgetModule.StoredProcedures(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher()).CreateDatabaseValidation62StoredProcedure;
    }
}
