/*
 * Runs _as_sp_SyncMSCOAData and treats any row it returns as a report of failure. ExpectDataTable
 * returns true, and ReturnHandler throws BudgetModuleException when the table it receives holds
 * any row, so an empty result is the only outcome that passes.
 */
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.BLL.Exceptions;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Data;

namespace BudgetModule.MEF.UpdateScripts.Version_1._09._10.Scripts
{
    [ExcludeFromCodeCoverage]
    public class ScriptCopyAllVersionsToNewScoaVersion : IUpdateScripts, IReturnable
    {

        /// <summary>
        /// Run order 12 follows ScriptDropAddConstraints at 11, so the sync runs after the
        /// per-version unique constraints are in place.
        /// </summary>
        public int UpdateScriptRunOrder
        {
            get { return 12; }
        }

        public string UpdateScriptName
        {
            get {return "Script to copy all the information from existing accounts, etc. to all versions tables "; }
        }

        public string UpdateScriptQuery
        {
            get { return @"EXEC [dbo].[_as_sp_SyncMSCOAData]"; }
        }

        public Dictionary<string, object> Parameters
        {
            get { return new Dictionary<string, object>(); }
        }

        public bool ExpectDataTable
        {
            get { return true; }
        }

        public void ReturnHandler(DataTable table)
        {
            if (table.Rows.Count > 0)
            {
                throw new BudgetModuleException("Errors encountered while trying to sync the mscoa data");
            }
        }
    }
}
