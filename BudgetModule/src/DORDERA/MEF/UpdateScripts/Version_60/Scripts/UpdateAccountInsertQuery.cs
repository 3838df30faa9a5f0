using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts;
using BudgetModule.MEF.UpdateScripts.Version_51.Scripts;
using System.Collections.Generic;

namespace DORDERA.MEF.UpdateScripts.Version_60.Scripts
{
    /// <summary>
    /// Drops and creates again _as_InsertAccountExtensionImports, the procedure that inserts imported
    /// accounts, from the account push script.
    /// </summary>
    public class UpdateAccountInsertQuery : IUpdateScripts, IBatchScript
    {
        public int UpdateScriptRunOrder => 1;

        public string UpdateScriptName => "Update the account insert stored procedure";

        public string UpdateScriptQuery => new AddAccountPush().UpdateScriptQuery;

        public Dictionary<string, object> Parameters => new Dictionary<string, object>();

        public bool IsBatchScript => true;
    }
}
