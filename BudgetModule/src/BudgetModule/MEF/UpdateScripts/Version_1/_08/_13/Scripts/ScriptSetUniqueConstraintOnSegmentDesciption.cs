/*
 * Widens Description on the SegmentModel table to varchar(850), then makes the NodeGuid and
 * Description pair unique. It runs third, after ScriptUpdateDuplicateSegmentDescription has
 * suffixed duplicate descriptions, because ADD UNIQUE fails while duplicate pairs remain.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.BLL.Models.Budgeting;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._08._13.Scripts
{
    [ExcludeFromCodeCoverage]
    public class ScriptSetUniqueConstraintOnSegmentDesciption : IUpdateScripts
    {
        public int UpdateScriptRunOrder => 3;

        public string UpdateScriptName => "Update all the duplicate segment descriptions with a suffix to make them unique";

        public string UpdateScriptQuery => "ALTER TABLE " + new SegmentModel().TableName + @"
ALTER COLUMN Description varchar(850)

ALTER TABLE " + new SegmentModel().TableName + @"
ADD UNIQUE (NodeGuid, Description)";
        public Dictionary<string, object> Parameters => new Dictionary<string, object>() { };

    }
}
