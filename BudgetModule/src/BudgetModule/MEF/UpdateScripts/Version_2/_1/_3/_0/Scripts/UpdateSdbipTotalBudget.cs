using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._3._0.Scripts
{
    /// <summary>
    ///     Script that updates the total budget of the SDBIP according to the years
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class UpdateSdbipTotalBudget : IUpdateScripts
    {
        /// <summary>
        ///     Gets the Update script run order
        /// </summary>
        public int UpdateScriptRunOrder => 2;

        /// <summary>
        ///     Gets the name of the update script
        /// </summary>
        public string UpdateScriptName => "Update the total budget of the SDBIP according to years";

        /// <summary>
        ///     Gets the update script query
        /// </summary>
        public string UpdateScriptQuery =>
            $@"DECLARE @CurrentYear INT = ( SELECT CAST(Value AS INT) FROM _as_DORDERA_MunicipalSettings WHERE Name = 'CurrentBudgetYear' )

UPDATE S
SET TotalBudget = COALESCE(A.TotalBudget, 0)
FROM _as_DORDERA_Sdbip S
LEFT JOIN (
	SELECT SdbipId, COALESCE(SUM(EstimatedCost), 0) AS TotalBudget FROM _as_DORDERA_SdbipGoals
	WHERE YearId >= @CurrentYear AND YearId <= @CurrentYear + 2
	GROUP BY SdbipId
) A ON A.SdbipId = S.ID";

        /// <summary>
        ///     Query Parameters
        /// </summary>
        public Dictionary<string, object> Parameters => new Dictionary<string, object>();
    }
}
