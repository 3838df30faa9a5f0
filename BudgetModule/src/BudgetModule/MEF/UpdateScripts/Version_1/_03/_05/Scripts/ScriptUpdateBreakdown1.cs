/*
 * Adds a varchar(12) column BreakDownAllowedString to _as_DORDERA_SegmentModel.
 * ScriptUpdateBreakdown2 fills this column, and ScriptUpdateBreakdown3 then renames it.
 */
using Lordenix.Helpers.Update.Interfaces;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._03._05.Scripts
{
    [ExcludeFromCodeCoverage]
    public class ScriptUpdateBreakdown1 : IUpdateScripts
    {
        /// <summary>
        /// This value is lower than the 3 and 4 of the two follow-up scripts, both of which need
        /// the column to exist.
        /// </summary>
        public int UpdateScriptRunOrder => 2;
        public string UpdateScriptName => "Update Breakdown Allowed column on Segment Model add column";
        public string UpdateScriptQuery => @"
			ALTER TABLE _as_DORDERA_SegmentModel
			ADD BreakDownAllowedString varchar(12)
";
        public Dictionary<string, object> Parameters => new();
    }
}
