/*
 * Describes a batch update script, with run order 10, whose SQL is the stored procedures' master
 * query.
 */
using Lordenix.Helpers.Update.Interfaces;

using BudgetModule.Helpers;

using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._3._4.Scripts
{
    [ExcludeFromCodeCoverage]
    public partial class RunMasterQuery : IUpdateScripts, IBatchScript
    {
        public bool IsBatchScript => true;

        public int UpdateScriptRunOrder => 10;

        public string UpdateScriptName => "Runs the Master SQL to restore all views and functions";

        /// <summary>
        /// Expression-bodied, so each read builds a new StoredProcedures from CoreFetcher() and
        /// fetches the query afresh.
        /// </summary>
        public string UpdateScriptQuery => new BudgetModule.StoredProcedures(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher()).MasterQuery;
    }
}
