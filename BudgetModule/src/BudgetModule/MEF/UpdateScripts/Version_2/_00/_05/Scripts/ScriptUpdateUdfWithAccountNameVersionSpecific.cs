/*
 * Copies each account's Master_Sub_Account name for SCOA versions 1 and 2 into the ucAccountName61
 * and ucAccountName62 fields of dbo.Accounts, as the second script of version 2.00.05.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._05.Scripts
{
    [ExcludeFromCodeCoverage]
    public class ScriptUpdateUdfWithAccountNameVersionSpecific : IUpdateScripts
    {
        public int UpdateScriptRunOrder => 2;

        public string UpdateScriptName => "Set the specific version names that are available in the UDF required";

        /// <summary>
        /// The WHERE amaav.ID IS NOT NULL filter makes the LEFT JOIN behave as an inner match, so
        /// accounts with no row for that version keep their current value instead of being set to
        /// NULL.
        /// </summary>
        public string UpdateScriptQuery => @"UPDATE A 

SET A.ucAccountName61 = amaav.Master_Sub_Account	
FROM dbo.Accounts a
LEFT JOIN dbo._as_DORDERA_AccountsAllVersions amaav	ON amaav.AccountLink = a.AccountLink	AND amaav.SCOAVersion	=1
WHERE amaav.ID  IS NOT NULL 


UPDATE A 

SET A.ucAccountName62 = amaav.Master_Sub_Account	
FROM dbo.Accounts a
LEFT JOIN dbo._as_DORDERA_AccountsAllVersions amaav	ON amaav.AccountLink = a.AccountLink	AND amaav.SCOAVersion	=2
WHERE amaav.ID  IS NOT NULL ";

        public Dictionary<string, object> Parameters => new Dictionary<string, object>();

    }
}
