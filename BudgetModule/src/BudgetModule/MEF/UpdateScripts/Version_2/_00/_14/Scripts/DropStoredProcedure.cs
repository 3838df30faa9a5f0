using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._14.Scripts
{
    /// <summary>
    /// This class is an update script to drop the necessary stored procedures we are going to update
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DropStoredProcedure : IUpdateScripts
    {
        /// <summary>
        /// Order 1 makes the drop run before any script that creates the procedure again.
        /// </summary>
        public int UpdateScriptRunOrder => 1;

        public string UpdateScriptName => "Drop the stored procedures we are going to update";

        /// <summary>
        /// The drop only runs if the procedure exists, so this script can run again on a database
        /// that lacks it without failing.
        /// </summary>
        public string UpdateScriptQuery => @"
IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_DORDERA_ValidateDatabase6_2') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_DORDERA_ValidateDatabase6_2
";

        public Dictionary<string, object> Parameters => new Dictionary<string, object>();
    }
}
