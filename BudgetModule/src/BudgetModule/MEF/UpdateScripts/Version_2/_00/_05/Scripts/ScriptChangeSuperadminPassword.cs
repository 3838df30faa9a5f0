/*
 * Replaces the Superadmin user's stored password hash, but only when the stored value equals one
 * specific earlier hash, so a password that was already changed is left alone.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._05.Scripts
{
    [ExcludeFromCodeCoverage]
    public class ScriptChangeSuperadminPassword : IUpdateScripts
    {
        public int UpdateScriptRunOrder => 1;

        public string UpdateScriptName => "Change the superadmin password";

        /// <summary>
        /// If no Superadmin row exists, the subquery yields NULL, the equality is not true, and no
        /// UPDATE runs.
        /// </summary>
        public string UpdateScriptQuery => 
			@"IF ( '<OLD_SUPERADMIN_PASSWORD_HASH>' = ( SELECT Password FROM dbo.UM_User uu
			WHERE uu.Username = 'Superadmin' ) )
			BEGIN
				UPDATE dbo.UM_User
				SET
					dbo.UM_User.Password = '<NEW_SUPERADMIN_PASSWORD_HASH>'
				WHERE
					dbo.UM_User.Username = 'Superadmin'
			END";

        public Dictionary<string, object> Parameters => new Dictionary<string, object>();
    }
}
