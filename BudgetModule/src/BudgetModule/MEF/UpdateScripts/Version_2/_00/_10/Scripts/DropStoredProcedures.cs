/*
 * Defines the first script, with run order 1, of the 2.00.10 scripts. Its SQL removes the
 * _as_sp_SwitchSCOAType and _as_DORDERA_ValidateDatabase6_2 procedures if they exist, and it needs
 * no parameters.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._10.Scripts
{
    [ExcludeFromCodeCoverage]
    public class DropStoredProcedures : Lordenix.Helpers.Update.Interfaces.IUpdateScripts
    {
        public int UpdateScriptRunOrder
        {
            get
            {
                return 1;
            }
        }

        public string UpdateScriptName
        {
            get
            {
                return "Drop the stored procedures we are going to update";
            }
        }

        public string UpdateScriptQuery
        {
            get
            {
                // Each DROP runs only when sys.objects holds that name as a SQL procedure (P) or
                // CLR procedure (PC). Running the script against a database without them therefore
                // does nothing instead of raising an error.
                return @"
IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_SwitchSCOAType') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_SwitchSCOAType

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_DORDERA_ValidateDatabase6_2') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_DORDERA_ValidateDatabase6_2
";
            }
        }


        /// <summary>
        /// Returns an empty dictionary because the SQL uses literal object names only.
        /// </summary>
        public Dictionary<string, object> Parameters
        {
            get
            {
                return new Dictionary<string, object>();
            }
        }
    }
}
