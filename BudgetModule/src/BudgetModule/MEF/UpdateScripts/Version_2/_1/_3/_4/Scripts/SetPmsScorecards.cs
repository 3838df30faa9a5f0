/*
 * Update script whose SQL sets NULL values in two scorecard inclusion columns to 0 and leaves
 * other values as they are.
 */
using BudgetModule.BLL.Models.PMS;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._3._4.Scripts
{
    [ExcludeFromCodeCoverage]
    public class SetPmsScorecards : Lordenix.Helpers.Update.Interfaces.IUpdateScripts
    {
        public int UpdateScriptRunOrder
        {
            get
            {
                return 1;
            }
        }

        public string UpdateScriptName
        {
            get
            {
                return "Coalesce the new PMS Include on scorecard booleans";
            }
        }

        public string UpdateScriptQuery
        {
            get
            {
                // The table name comes from a fresh KpiHeader instance. With no WHERE clause,
                // every row is touched, but a second run changes nothing.
                return @"UPDATE " + (new KpiHeader().TableName) + @"
			SET IncludeOnDepartmentalScorecard = COALESCE(IncludeOnDepartmentalScorecard, 0)
			, IncludeOnOrganizationalScorecard = COALESCE(IncludeOnOrganizationalScorecard, 0)";
            }
        }

        /// <summary>
        /// Empty because the query has no placeholders.
        /// </summary>
        public Dictionary<string, object> Parameters => new Dictionary<string, object>();
    }
}
