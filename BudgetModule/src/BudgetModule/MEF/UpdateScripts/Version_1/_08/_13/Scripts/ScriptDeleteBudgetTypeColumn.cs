/*
 * Drops the BudgetType column from the BudgetYear table and runs first in the 1.08.13 list.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.BLL.Models.Budgeting;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace BudgetModule.MEF.UpdateScripts.Version_1._08._13.Scripts
{
    [ExcludeFromCodeCoverage]
    public class ScriptDeleteBudgetTypeColumn : IUpdateScripts
    {
        public int UpdateScriptRunOrder => 1;

        public string UpdateScriptName => "Delete obselete BudgetType column from the BudgetYear table";

        /// <summary>
        /// The INFORMATION_SCHEMA check drops the column only while it still exists, so a second
        /// run does nothing instead of failing. The check matches on table name alone, not on
        /// schema.
        /// </summary>
        public string UpdateScriptQuery => @"IF EXISTS (
	SELECT * FROM INFORMATION_SCHEMA.COLUMNS
	WHERE TABLE_NAME = '" + new BudgetYear().TableName + @"'
	AND COLUMN_NAME = 'BudgetType'
)
BEGIN
	ALTER TABLE " + new BudgetYear().TableName + @"
	DROP COLUMN BudgetType
END";

        public Dictionary<string, object> Parameters => new Dictionary<string, object>() { };
    }
}
