/*
 * Update script with run order 1 that drops two stored procedures and one table. Each drop sits
 * behind its own existence check, so objects that are already gone are skipped.
 */
using System.Collections.Generic;


using System.Linq;

namespace BudgetModule.MEF.UpdateScripts.Version_2._02._02.Scripts
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class DropStoredProcedure : Lordenix.Helpers.Update.Interfaces.IUpdateScripts
    {

        public int UpdateScriptRunOrder
        {
            get { return 1 ; }
        }

        public string UpdateScriptName
        {
            get { return "Drop the stored procedures we are going to update"; }
        }

        public string UpdateScriptQuery
        {
            get
            {
                // The procedure checks look in sys.objects for type P (SQL) or PC (CLR)
                // procedures. The table check uses the older sysobjects view with xType 'U' for
                // user tables.
                return @"
IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_SwitchDORDERAVersionSCOA') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_SwitchDORDERAVersionSCOA

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_DORDERA_UpdateAccountTypes') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_DORDERA_UpdateAccountTypes

If Exists(Select [Name] from sysobjects where xType = 'U' and [Name] = '_as_DORDERA_FullAccountType')
BEGIN
	DROP TABLE _as_DORDERA_FullAccountType
END

";
            }
        }

        public Dictionary<string, object> Parameters
        {
            // A new empty dictionary is returned on each read because the query takes no
            // parameters.
            get { return new Dictionary<string, object>();}
        }
    }
}
