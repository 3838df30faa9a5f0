/*
 * Supplies an update script whose SQL text is read from a StoredProcedures property, with a fixed
 * run order and a descriptive name.
 */
using Lordenix.Helpers.Update.Interfaces;

using BudgetModule.Helpers;


using System.ComponentModel.Composition;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Web;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._3._0.Scripts
{
    [ExcludeFromCodeCoverage]
    public partial class UpdateValidationScript : IUpdateScripts
    {
        public int UpdateScriptRunOrder { get { return 4; } }
        public string UpdateScriptName { get { return "Updates the validation script"; } }

        /// <summary>
        /// Each read of this property builds a new StoredProcedures object and calls CoreFetcher
        /// again; the query text is not cached.
        /// </summary>
        public string UpdateScriptQuery => new BudgetModule.StoredProcedures(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher()).CreateDatabaseValidation62StoredProcedure;
    }
}
