/*
 * Describes one update script: fixed run order 10, a display name, and query text read from the
 * stored procedures object.
 */
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts;

namespace DORDERA.MEF.UpdateScripts.Version_55.Scripts
{
    public partial class MasterQuery : IUpdateScripts, IBatchScript
    {
        public int UpdateScriptRunOrder
        {
            get
            {
                return 10;
            }
        }

        public string UpdateScriptName
        {
            get
            {
                return "Master query for SCOA 6.4";
            }
        }

        /// <summary>
        /// Builds a new StoredProcedures on every read; nothing is cached here.
        /// </summary>
        public string UpdateScriptQuery => new BudgetModule.StoredProcedures(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher()).MasterQuery;
    }
}
