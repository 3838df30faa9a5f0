using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts.Version_1._09._10.Scripts;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._0._0.Scripts
{
    /// <summary>
    /// Fills the all-versions tables, whose new columns CanRunUpdateScripts of this version adds, by
    /// running the SCOA sync again; a returned row is a sync error.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class UpdateNewAllVersionColumns : IUpdateScripts, IReturnable
    {
        private readonly ScriptCopyAllVersionsToNewScoaVersion sync = new ScriptCopyAllVersionsToNewScoaVersion();

        public int UpdateScriptRunOrder => 5;

        public string UpdateScriptName => "Fill the new columns of the all versions tables";

        public string UpdateScriptQuery => sync.UpdateScriptQuery;

        public Dictionary<string, object> Parameters => new Dictionary<string, object>();

        public bool ExpectDataTable => sync.ExpectDataTable;

        public void ReturnHandler(DataTable table) => sync.ReturnHandler(table);
    }
}
