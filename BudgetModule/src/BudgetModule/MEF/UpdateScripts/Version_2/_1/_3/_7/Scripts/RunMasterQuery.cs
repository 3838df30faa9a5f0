/*
 * Declares a batch update script with run order 1, whose SQL text is the master query read from a
 * StoredProcedures instance.
 */
namespace BudgetModule.MEF.UpdateScripts.Version_2._1._3._7.Scripts
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public partial class RunMasterQuery : Lordenix.Helpers.Update.Interfaces.IUpdateScripts, IBatchScript
    {
        public bool IsBatchScript => true;

        public int UpdateScriptRunOrder => 1;

        public string UpdateScriptName => "Runs the Master SQL to restore all views and functions";

        /// <summary>
        /// As an expression body, each read of this property fetches the core again and builds a
        /// new StoredProcedures instance.
        /// </summary>
        public string UpdateScriptQuery => new BudgetModule.StoredProcedures(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher()).MasterQuery;
    }
}
