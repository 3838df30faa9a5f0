/*
 * Removes five stored procedures so that later scripts can create them again. Each drop is guarded
 * by an existence check, so the script can run again without failing.
 */
using System.Collections.Generic;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._01._00.Scripts {
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class DropStoredProcedure : IUpdateScripts {
        /// <summary>
        /// A low run order, so these procedures are gone before any later script in the same update
        /// recreates them.
        /// </summary>
        public int UpdateScriptRunOrder {
            get {
                return 2;
            }
        }

        public string UpdateScriptName {
            get {
                return "Drop the stored procedures we are going to update";
            }
        }

        /// <summary>
        /// The types 'P' and 'PC' cover both T-SQL and CLR stored procedures. If a name is missing
        /// or belongs to another kind of object, its drop is skipped instead of raising an error.
        /// </summary>
        public string UpdateScriptQuery {
            get {
                return @"
IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_DORDERA_UpdateAccountTypes') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_DORDERA_UpdateAccountTypes

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_SwitchSageVersionSCOA') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_SwitchSageVersionSCOA

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_SwitchDORDERAVersionSCOA') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_SwitchDORDERAVersionSCOA

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_SwitchSCOAType') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_SwitchSCOAType

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_DORDERA_ValidateDatabase6_2') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_DORDERA_ValidateDatabase6_2
";
            }
        }

        /// <summary>
        /// A new, empty dictionary on each read; the query uses no parameters.
        /// </summary>
        public Dictionary<string, object> Parameters {
            get {
                return new Dictionary<string, object>();
            }
        }
    }
}
