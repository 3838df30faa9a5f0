/*
 * Converts the virement date columns to datetimeoffset by dropping and re-adding them. It then
 * refills them from the period IDs that each row already holds.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._3._0.Scripts
{
    [ExcludeFromCodeCoverage]
    public class UpdateVirementLineChangeFromDateAndToDate : IUpdateScripts
    {
        public int UpdateScriptRunOrder
        {
            get { return 7; }
        }

        public string UpdateScriptName
        {
            get { return "Update the virement line FromDate and ToDate columns to datatimeoffset datatype"; }
        }

        public string UpdateScriptQuery
        {
            // Dropping the columns discards their old values, so the dates are rebuilt from
            // _etblPeriod. A row whose period ID has no match gets NULL through the LEFT JOIN.
            get
            {
                // DATEADD(month, DATEDIFF(MONTH, 0, d), 0) truncates a date to the first of its
                // month, so a period date on the 31st gives the 1st at 00:00. Line dates then add
                // 10 hours with a zero offset, giving the 1st at 10:00 +00:00. VirementDate stays
                // at midnight but takes the server's current offset.
                return @"
-- Drop the old columns
ALTER TABLE _as_DORDERA_VirementLine
DROP COLUMN FromDate

ALTER TABLE _as_DORDERA_VirementLine
DROP COLUMN ToDate

ALTER TABLE _as_DORDERA_VirementTransaction
DROP COLUMN VirementDate

-- Add the new columns to the table
ALTER TABLE _as_DORDERA_VirementLine
ADD FromDate datetimeoffset(7),
	ToDate datetimeoffset(7)

ALTER TABLE _as_DORDERA_VirementTransaction
ADD VirementDate datetimeoffset(7)

-- Use the periodIds to get the proper date for the virement lines
UPDATE VL
SET VL.FromDate = TODATETIMEOFFSET(DATEADD(hour, 10, DATEADD(month, DATEDIFF(MONTH, 0, PFrom.dPeriodDate), 0)), 0)
	, VL.ToDate = TODATETIMEOFFSET(DATEADD(hour, 10, DATEADD(month, DATEDIFF(MONTH, 0, PTo.dPeriodDate), 0)), 0)
FROM _as_DORDERA_VirementLine VL
LEFT JOIN _etblPeriod PFrom ON PFrom.idPeriod = VL.FromPeriod
LEFT JOIN _etblPeriod PTo ON PTo.idPeriod = VL.ToPeriod

UPDATE VT
SET VT.VirementDate = TODATETIMEOFFSET(DATEADD(month, DATEDIFF(MONTH, 0, PFrom.dPeriodDate), 0), DATEPART(TZOFFSET, SYSDATETIMEOFFSET()))
FROM _as_DORDERA_VirementTransaction VT
LEFT JOIN _etblPeriod PFrom ON PFrom.idPeriod = VT.PeriodId";
            }
        }

        public Dictionary<string, object> Parameters
        {
            get { return new Dictionary<string, object>(); }
        }
    }
}
