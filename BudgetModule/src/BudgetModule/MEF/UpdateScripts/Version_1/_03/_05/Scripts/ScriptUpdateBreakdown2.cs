/*
 * Copies the bit BreakDownAllowed into the new text column, then drops the bit column so that its
 * name is free for the rename in ScriptUpdateBreakdown3.
 */
using Lordenix.Helpers.Update.Interfaces;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._03._05.Scripts
{
    [ExcludeFromCodeCoverage]
    public class ScriptUpdateBreakdown2 : IUpdateScripts
    {
        public int UpdateScriptRunOrder => 3;
        public string UpdateScriptName => "Update Breakdown Allowed String column";
        /// <summary>
        /// A row where BreakDownAllowed is NULL matches neither WHEN. The CASE therefore yields
        /// NULL for that row, not 'No'.
        /// </summary>
        public string UpdateScriptQuery => @"
	UPDATE _as_DORDERA_SegmentModel
  SET BreakDownAllowedString =   
   CASE   
	  WHEN BreakDownAllowed = 1 THEN 'Required'   
	  WHEN BreakDownAllowed = 0 THEN 'No'   
	END

	ALTER TABLE _as_DORDERA_SegmentModel
DROP COLUMN BreakDownAllowed
";
        public Dictionary<string, object> Parameters => new();
    }
}
