using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._3._0.Scripts
{
    /// <summary>
    ///     Script to drop stored procedures that will be replaced
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DropStoredProcedures : IUpdateScripts
    {
        /// <summary>
        ///     Gets the Update script run order
        /// </summary>
        public int UpdateScriptRunOrder => 3;

        /// <summary>
        ///     Gets the name of the update script
        /// </summary>
        public string UpdateScriptName => "Drop stored procedures to be replaced";

        /// <summary>
        ///     Gets the update script query
        /// </summary>
        public string UpdateScriptQuery => @"IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_DORDERA_ValidateDatabase6_2') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_DORDERA_ValidateDatabase6_2

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_SwitchSCOAType') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_SwitchSCOAType

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_ValidationSwitchScript') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_ValidationSwitchScript
";

        /// <summary>
        ///     Query Parameters
        /// </summary>
        public Dictionary<string, object> Parameters => new Dictionary<string, object>();
    }
}
