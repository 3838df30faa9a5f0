/*
 * Defines an update script that removes five stored procedures from the database when they are
 * present. Each procedure is dropped only after a sys.objects lookup finds it with type P (SQL
 * procedure) or PC (CLR procedure), so running the script again does nothing. The script takes no
 * parameters.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._3._4.Scripts
{
    [ExcludeFromCodeCoverage]
    public class DropStoredProcedures : IUpdateScripts
    {
        /// <summary>
        /// Position 2 matches where UpdateVersion2134 lists this script, second in its list.
        /// </summary>
        public int UpdateScriptRunOrder
        {
            get { return 2; }
        }

        public string UpdateScriptName
        {
            get { return "Drop the stored procedures"; }
        }

        public string UpdateScriptQuery
        {
            get
            {
                // Every DROP has its own IF EXISTS guard, so a procedure that is already gone is
                // skipped instead of failing the whole script.
                return @"IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_DORDERA_ValidateDatabase6_2') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_DORDERA_ValidateDatabase6_2

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_SwitchDORDERAVersionSCOA') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_SwitchDORDERAVersionSCOA

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_SwitchSageVersionSCOA') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_SwitchSageVersionSCOA

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_SwitchSCOAType') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_SwitchSCOAType

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_ValidationSwitchScript') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_ValidationSwitchScript";
            }
        }

        /// <summary>
        /// A new empty dictionary is returned on each read, so changing one result has no effect on
        /// later reads.
        /// </summary>
        public Dictionary<string, object> Parameters { get { return new Dictionary<string, object>(); } }
    }
}
