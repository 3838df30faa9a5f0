/*
 * Recomputes IsActiveBudget for each budget year with Status 4. A row gets 1 when its budget
 * type's SequenseNumber equals the highest SequenseNumber among Status 4 years with the same
 * SdbipGoalsId; otherwise it gets 0.
 */
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.BLL.Models.Budgeting;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._05._03.Scripts
{
    [ExcludeFromCodeCoverage]
    public class ScriptUpdateActiveBudget : IUpdateScripts
    {
        public int UpdateScriptRunOrder => 1;
        public string UpdateScriptName => "Update Active budget";
        /// <summary>
        /// The outer table names come from new BudgetYear and BudgetType models each time this
        /// property is read, while the subquery uses literal names. Rows with other statuses are
        /// not touched. A NULL SequenseNumber matches no WHEN, giving 0, and a tie on the maximum
        /// marks several rows active.
        /// </summary>
        public string UpdateScriptQuery => $@"
  UPDATE BGY
SET BGY.IsActiveBudget = 
		CASE BT.SequenseNumber
			WHEN 
				(SELECT MAX(SBT.SequenseNumber)
					FROM _as_DORDERA_BudgetYear SBGY
					LEFT JOIN _as_DORDERA_BudgetType SBT ON SBGY.BudgetTypeId = SBT.ID
					WHERE SBGY.SdbipGoalsId = BGY.SdbipGoalsId AND SBGY.Status = 4
					GROUP BY SBGY.SdbipGoalsId)
				THEN 1
			ELSE 0	
		END
FROM {new BudgetYear().TableName} BGY
LEFT JOIN {new BudgetType().TableName} BT ON BGY.BudgetTypeId = BT.ID
WHERE BGY.Status = 4

";
        public Dictionary<string, object> Parameters => new();
    }
}
