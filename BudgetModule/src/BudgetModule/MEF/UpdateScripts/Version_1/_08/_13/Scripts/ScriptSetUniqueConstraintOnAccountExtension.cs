/*
 * Adds a filtered unique index on AccountId of the AccountExtension table. Its members are
 * implemented explicitly, so they are reachable only through IUpdateScripts.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.BLL.Models.Budgeting;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._08._13.Scripts
{
    [ExcludeFromCodeCoverage]
    public class ScriptSetUniqueConstraintOnAccountExtension : IUpdateScripts
    {
        int IUpdateScripts.UpdateScriptRunOrder => 5;

        string IUpdateScripts.UpdateScriptName => "Script to set unique constraint on AccountId of the account extension table";

        /// <summary>
        /// The sys.indexes check skips creation once the index exists, so a rerun does nothing. The
        /// WHERE AccountId != 0 filter exempts zero: many rows may hold 0, but two rows holding 7
        /// would make creation fail.
        /// </summary>
        string IUpdateScripts.UpdateScriptQuery => @"IF NOT EXISTS ( SELECT * 
FROM sys.indexes 
WHERE name='UQ_AccountExtension_AccountId' AND object_id = OBJECT_ID('dbo." + new AccountExtension(ModelCoreProviderHelper.CoreFetcher.Invoke()).TableName + @"' ) )
BEGIN
	CREATE UNIQUE NONCLUSTERED INDEX UQ_AccountExtension_AccountId
	ON dbo." + new AccountExtension(ModelCoreProviderHelper.CoreFetcher.Invoke()).TableName + @" (AccountId)
	WHERE AccountId != 0
END";

        Dictionary<string, object> IUpdateScripts.Parameters
        {
            get { return new Dictionary<string, object>(); }
        }
    }
}
