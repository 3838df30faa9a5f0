/*
 * Update script with run order 3 that renumbers eight rows of _as_DORDERA_budgetType by Code,
 * setting their SequenseNumber to negative values from -8 to -1. The renumbering runs only when
 * the row with ID 1 has Code 'DR2'; otherwise the query changes nothing.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._12.Scripts
{
    [ExcludeFromCodeCoverage]
    public class UpdateBudgetTypeSequenseNumbers : IUpdateScripts
    {
        public int UpdateScriptRunOrder
        {
            get { return 3; }
        }

        public string UpdateScriptName
        {
            get { return "Update the sequense numbers of the budget types to a logical order"; }
        }

        public string UpdateScriptQuery
        {
            // For example, DR2 gets -8 and FB1 gets -1, so the DR2/OB2/AB2/FB2 group sorts ahead
            // of the DR1/OB1/AB1/FB1 group in ascending order. If no row has ID 1, the subquery
            // yields NULL, the comparison is not true, and no update runs.
            get { return 
			@"IF (SELECT Code FROM  _as_DORDERA_budgetType where ID = 1) = 'DR2'
			BEGIN
				update _as_DORDERA_budgetType SET SequenseNumber = -8 where Code = 'DR2'
				update _as_DORDERA_budgetType SET SequenseNumber = -7 where Code = 'OB2'
				update _as_DORDERA_budgetType SET SequenseNumber = -6 where Code = 'AB2'
				update _as_DORDERA_budgetType SET SequenseNumber = -5 where Code = 'FB2'
				update _as_DORDERA_budgetType SET SequenseNumber = -4 where Code = 'DR1'
				update _as_DORDERA_budgetType SET SequenseNumber = -3 where Code = 'OB1'
				update _as_DORDERA_budgetType SET SequenseNumber = -2 where Code = 'AB1'
				update _as_DORDERA_budgetType SET SequenseNumber = -1 where Code = 'FB1'
			END";}
        }


        public Dictionary<string, object> Parameters
        {
	        // The query has no placeholders, so an empty dictionary is returned.
	        get { return new Dictionary<string, object>(); }
        }
    }
}
