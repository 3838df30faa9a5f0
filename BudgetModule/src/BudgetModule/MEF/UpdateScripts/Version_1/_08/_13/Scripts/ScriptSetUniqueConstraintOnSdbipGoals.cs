/*
 * Adds a unique constraint on the SdbipId and YearId pair of the SdbipGoals table and runs fourth
 * in the 1.08.13 order. It has no existence check, and it fails if duplicate pairs are already
 * stored.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.BLL.Models.Budgeting;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._08._13.Scripts
{
    [ExcludeFromCodeCoverage]
    public class ScriptSetUniqueConstraintOnSdbipGoals : IUpdateScripts
    {
        public int UpdateScriptRunOrder => 4;

        public string UpdateScriptName => "Update sdbip goals table to put unique constraint on the SdbipId and YearId columns";

        public string UpdateScriptQuery => "ALTER TABLE " + new SdbipGoals().TableName + @"
ADD UNIQUE (SdbipId, YearId)";
        public Dictionary<string, object> Parameters => new Dictionary<string, object>() { };
    }
}
