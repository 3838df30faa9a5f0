/*
 * Supplies one update script, giving its run order value, a display name and the query text that
 * creates a stored procedure.
 */
using Lordenix.Helpers.Update.Interfaces;
using Lordenix.Helpers.Update;
using EvolutionLibrary;
using EvolutionLibrary.Contracts;
using System.Diagnostics.CodeAnalysis;


namespace BudgetModule.MEF.UpdateScripts.Version_2._00._10.Scripts
{
    [ExcludeFromCodeCoverage]
    public partial class CreateValidateDatabase62StoredProcedure : IUpdateScripts
    {
        public int UpdateScriptRunOrder { get { return 3; } }

        public string UpdateScriptName
        {
            get
            {
                return "Create the _as_DORDERA_ValidateDatabase6_2 stored procedure";
            }
        }        

        /// <summary>
        /// Expression-bodied, so every read calls CoreFetcher and builds a new StoredProcedures
        /// instance before returning the query text.
        /// </summary>
        public string UpdateScriptQuery => new BudgetModule.StoredProcedures(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher()).CreateDatabaseValidation62StoredProcedure;
    }
}
