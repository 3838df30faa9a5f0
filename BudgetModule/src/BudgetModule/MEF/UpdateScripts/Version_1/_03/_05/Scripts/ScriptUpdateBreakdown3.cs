/*
 * Renames BreakDownAllowedString to BreakDownAllowed with sp_rename. This completes the change of
 * that column from bit to varchar(12).
 */
using Lordenix.Helpers.Update.Interfaces;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._03._05.Scripts
{
    [ExcludeFromCodeCoverage]
    public class ScriptUpdateBreakdown3 : IUpdateScripts
    {
        /// <summary>
        /// Run order 4 comes after the drop in ScriptUpdateBreakdown2 at 3. Renaming before the bit
        /// column is gone would collide with an existing column name.
        /// </summary>
        public int UpdateScriptRunOrder => 4;
        public string UpdateScriptName => "Rename the breakdown string column";

        public string UpdateScriptQuery => @"
sp_rename '_as_DORDERA_SegmentModel.BreakDownAllowedString', 'BreakDownAllowed', 'COLUMN'
";
        public Dictionary<string, object> Parameters => new();
    }
}
