/*
 * Reads service-group reference rows and builds a per-band tariff budgeting table, both through
 * the database of the core given at construction. GetEvolutionServiceGroups maps every
 * service-group row into a model. GetServiceTariffs runs one parameterised SQL query. For each
 * rate tariff band valid in the budget year, that query compares prior-year and
 * trailing-twelve-period usage and amounts with the band's current rate, and projects amounts at
 * that rate. Both methods use the same Core and keep no other state, so each call queries the
 * database afresh.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lordenix;
using ElriDex.Helpers;
using ElriDex.Models;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Models;

namespace BudgetModule.BLL.Helpers
{
    /// <summary>
    /// Holds nothing but the core, so instances cache no results between calls.
    /// </summary>
    public class ServiceGroupHelper
    {
        /// <summary>
        /// Database access point shared by both query methods; it is set once in the constructor
        /// and, being readonly, never replaced.
        /// </summary>
        readonly LordenixCore Core;

        /// <summary>
        /// The helper uses only the Database of this core.
        /// </summary>
        public ServiceGroupHelper(LordenixCore core)
        {
            Core = core;
        }
        /// <summary>
        /// Returns one model per row of _mtblServiceGroups, in whatever order the database yields,
        /// since the query has no ORDER BY; an empty table gives an empty list. Unlike
        /// GetServiceTariffs there is no try/catch, so a database failure reaches the caller as an
        /// exception.
        /// </summary>
        public List<ServiceGroupModel> GetEvolutionServiceGroups()
        {
            // Columns are read back by name through FieldOrDefault, so the three column names in
            // the SELECT must stay in step with the keys used below.
            return Core.Database.FillTable("SELECT idServiceGroup, cServiceGroup, cServiceGroupDescription FROM _mtblServiceGroups").Rows.Cast<DataRow>()
                .Select(row => new ServiceGroupModel
                {
                    ID = row.FieldOrDefault<int>("idServiceGroup"),
                    Code = row.FieldOrDefault<string>("cServiceGroup"),
                    Description = row.FieldOrDefault<string>("cServiceGroupDescription")
                }).ToList();
        }

        /// <summary>
        /// Returns one row per rate tariff band of the given service group whose start-period year
        /// is at or before the budget's financial year and whose end-period year is at or after it.
        /// That year comes from the SdbipGoals record of the budget year. The current period is the
        /// lowest period id dated after the server's current time, and the trailing window is the
        /// twelve ids before it, so current period 61 gives 49 to 60. Sums for both last year and
        /// the window cover the tariff's transactions whose band has the same tariff and fToValue
        /// and spans the preceding year, or is the band itself.
        /// </summary>
        public ActionResult<DataTable> GetServiceTariffs(long serviceGroupId, long budgetYearId)
        {
            // Each transaction's unit count follows one CASE. In the 'Property Rates' group, a
            // positive amount with a nonzero valuation roll counts the portion land value divided
            // by 12. A negative amount counts the amount divided by the rate of the transaction's
            // own band, and a zero amount counts 0. Everything else falls to iUnits: positive
            // iUnits count as they are, zero iUnits count +1 or -1 by the amount's sign, and the
            // rest count 0. Example: land value 1,200,000 charged positively gives 100,000 units;
            // a -300 reversal at rate 0.01 gives -30,000.
            var sql = @"--select * from _mvRateTariffBandsFull
--select * from _mtblRateTariffBands order by iRateTariffID
--select * from _mtblRateTariffs
--select * from _mtblTransactions
--select * from _mtblServices
--select * from _mtblServiceGroups
--select * from _mtblPropertyPortions


----select * from _mtblRateTariffBands order by iRateTariffID
----select (SELECT MAX(P.dPeriodDate) from _etblPeriod P WHERE P.iYearID = Y.idYear), * from _etblPeriodYear Y
--/*
--329532
--391509
--*/
--select * from _mfnValuationRoll(60)


--select RTB.fBandAmount, RTB.fBandAmount * PP.fPortionLandValue / 12 , 
--		CASE 
--			WHEN SG2.cServiceGroup = 'Property Rates' AND COALESCE(PP.iValuationRollID,0) <> 0  AND T.fExclusiveAmount <> 0 THEN PP.fPortionLandValue / 12
--			WHEN SG2.cServiceGroup = 'Property Rates' AND T.fExclusiveAmount < 0 THEN T.fExclusiveAmount / RTB.fBandAmount
--			WHEN SG2.cServiceGroup = 'Property Rates' AND T.fExclusiveAmount = 0 THEN 0
--			WHEN iUnits > 0 THEN iUnits
--			WHEN iUnits = 0 AND fExclusiveAmount > 0 THEN 1
--			WHEN iUnits = 0 AND fExclusiveAmount < 0 THEN -1
--			ELSE 0 END
--			,RTB.fBandAmount *
--				CASE 
--				WHEN SG2.cServiceGroup = 'Property Rates' AND COALESCE(PP.iValuationRollID,0) > 0  AND T.fExclusiveAmount <> 0 THEN PP.fPortionLandValue / 12
--				WHEN SG2.cServiceGroup = 'Property Rates' AND T.fExclusiveAmount < 0 THEN T.fExclusiveAmount / RTB.fBandAmount
--				WHEN SG2.cServiceGroup = 'Property Rates' AND T.fExclusiveAmount = 0 THEN 0
--				WHEN iUnits > 0 THEN iUnits
--				WHEN iUnits = 0 AND fExclusiveAmount > 0 THEN 1
--				WHEN iUnits = 0 AND fExclusiveAmount < 0 THEN -1
--				ELSE 0 END as TotalExclCalculated
--			,Diff = RTB.fBandAmount *
--				CASE 
--				WHEN SG2.cServiceGroup = 'Property Rates' AND COALESCE(PP.iValuationRollID,0) > 0  AND T.fExclusiveAmount <> 0 THEN PP.fPortionLandValue / 12
--				WHEN SG2.cServiceGroup = 'Property Rates' AND T.fExclusiveAmount < 0 THEN T.fExclusiveAmount / RTB.fBandAmount
--				WHEN SG2.cServiceGroup = 'Property Rates' AND T.fExclusiveAmount = 0 THEN 0
--				WHEN iUnits > 0 THEN iUnits
--				WHEN iUnits = 0 AND fExclusiveAmount > 0 THEN 1
--				WHEN iUnits = 0 AND fExclusiveAmount < 0 THEN -1
--				ELSE 0 END
--				- T.fExclusiveAmount
--			,PP.fPortionLandValue
--			,PP.fPortionSize
--	,* from _mtblTransactions T 
--		LEFT JOIN _mtblPropertyPortions PP ON T.iPortionID = PP.idPropertyPortions
--		LEFT JOIN _mtblServices S2 ON T.iServiceID = S2.idService
--		LEFT JOIN _mtblServiceGroups SG2 ON S2.iServiceGroupID = SG2.idServiceGroup
--		left join _mtblRateTariffBands RTB ON RTB.idRateTariffBands = T.iRateTariffBandID
--		where T.iRateTariffBandID = 184
--		and iPeriodID >= 49 and iPeriodID <= 60
--		AND ABS(RTB.fBandAmount *
--				CASE 
--				WHEN SG2.cServiceGroup = 'Property Rates' AND COALESCE(PP.iValuationRollID,0) <> 0  AND T.fExclusiveAmount > 0 THEN PP.fPortionLandValue / 12
--				WHEN SG2.cServiceGroup = 'Property Rates' AND T.fExclusiveAmount < 0 THEN T.fExclusiveAmount / RTB.fBandAmount
--				WHEN SG2.cServiceGroup = 'Property Rates' AND T.fExclusiveAmount = 0 THEN 0
--				WHEN iUnits > 0 THEN iUnits
--				WHEN iUnits = 0 AND fExclusiveAmount > 0 THEN 1
--				WHEN iUnits = 0 AND fExclusiveAmount < 0 THEN -1
--				ELSE 0 END  - T.fExclusiveAmount) > 0.01
--		ORDER BY idTransactions
	
--SELECT * from _mtblRateTariffBands where iRateTariffID = 11

--SELECT iRateTariffID,iFromPeriodID,iToPeriodID,fToValue ,COUNT(*) from _mtblRateTariffBands
--GROUP by iRateTariffID,iFromPeriodID,iToPeriodID,fToValue 



-- pak yearId op budgetYear
--DECLARE @YearID int = ( SELECT YearId From _as_DORDERA_BudgetYear
--							WHERE ID = @BudgetYearId
--DECLARE @YearID int = (SELECT Min(iYearId) from _etblPeriod 
--							WHERE dPeriodDate > GetDate())
DECLARE @YearID int = (SELECT YearId From _as_DORDERA_SdbipGoals WHERE ID = ( SELECT SdbipGoalsId From _as_DORDERA_BudgetYear WHERE ID = @BudgetYear ))
DECLARE @CurrentPeriodID int
SELECT @CurrentPeriodID =  (SELECT Min(idPeriod) from _etblPeriod 
							WHERE dPeriodDate > GetDate() )
SELECT 
	cService,
	cServiceGroup,
	idServiceGroup,
	idRateTariffBands,
	cRateTariff,
	cRateTariffDescription,
	RTBDesc,
	/*cService + ' - '  +*/ cRateTariffDescription + ' - ' + RTBDesc as FullDescription,
	PriorYearRate,
	COALESCE(LastYearUnitUsage,0) as LastYearUnitUsage,
	COALESCE(LastYearExclAmount,0) as LastYearExclAmount,
	COALESCE(Last12MUnitUsage,0) as Last12MUnitUsage,
	COALESCE(Last12MExclAmount,0) as Last12MExclAmount,
	CurrentYearRate,
	CurrentYearExclAmount = CurrentYearRate * COALESCE(LastYearUnitUsage,0),
	Current12MExclAmount = CurrentYearRate * COALESCE(Last12MUnitUsage,0)


 FROM(
SELECT 
	RTB.idRateTariffBands,
	--RTB.iFromPeriodID,
	--RTB.iToPeriodID,
	/*Services and Service groups*/
	S.cService,
	SG.cServiceGroup,
	SG.idServiceGroup,
	/*Rate Tariff:*/
	RT.cRateTariff,
	RT.cRateTariffDescription,	
	
	
	--fToValue
	/*PriorYearBand*/
	--PriorYearRTBandID = 
	--	(SELECT RTB2.idRateTariffBands FROM _mtblRateTariffBands RTB2 
	--							LEFT JOIN _etblPeriod P_Start2 ON RTB2.iFromPeriodID = P_Start2.idPeriod
	--							LEFT JOIN _etblPeriod P_End2 ON RTB2.iToPeriodID = P_End2.idPeriod
	--		WHERE RTB2.iRateTariffID = RTB.iRateTariffID AND RTB2.fToValue = RTB.fToValue 
	--			AND P_Start2.iYearID <= @YearID-1 AND P_End2.iYearID >= @YearID-1 )

	PriorYearRate = (SELECT TOP 1 RTB2.fBandAmount FROM _mtblRateTariffBands RTB2 
								LEFT JOIN _etblPeriod P_Start2 ON RTB2.iFromPeriodID = P_Start2.idPeriod
								LEFT JOIN _etblPeriod P_End2 ON RTB2.iToPeriodID = P_End2.idPeriod
			WHERE RTB2.iRateTariffID = RTB.iRateTariffID AND RTB2.fToValue = RTB.fToValue 
				AND P_Start2.iYearID <= @YearID-1 AND P_End2.iYearID >= @YearID-1
			ORDER BY RTB2.iToPeriodID DESC, RTB2.idRateTariffBands DESC),

	/*Units per band charged in the previous year.*/
	--,LastYearUnitUsage = (SELECT SUM(iUnits) FROM _mtblTransactions T 
	--	LEFT JOIN _etblPeriod P2 ON T.iPeriodID = P2.idPeriod
	--	WHERE T.iRateTariffID = RTB.iRateTariffID AND P2.iYearID = @YearID - 1 
	--	AND T.iRateTariffBandID IN ((SELECT RTB2.idRateTariffBands FROM _mtblRateTariffBands RTB2 
	--							LEFT JOIN _etblPeriod P_Start2 ON RTB2.iFromPeriodID = P_Start2.idPeriod
	--							LEFT JOIN _etblPeriod P_End2 ON RTB2.iToPeriodID = P_End2.idPeriod
	--		WHERE RTB2.iRateTariffID = RTB.iRateTariffID AND RTB2.fToValue = RTB.fToValue 
	--			AND P_Start2.iYearID <= @YearID-1 AND P_End2.iYearID >= @YearID-1 UNION ALL SELECT RTB.idRateTariffBands)))
	/*test*/
	LastYearUnitUsage = (SELECT SUM(CASE 
			WHEN SG2.cServiceGroup = 'Property Rates' AND COALESCE(PP.iValuationRollID,0) <> 0  AND T.fExclusiveAmount > 0 THEN PP.fPortionLandValue / 12
			WHEN SG2.cServiceGroup = 'Property Rates' AND T.fExclusiveAmount < 0 THEN T.fExclusiveAmount / RTB2.fBandAmount
			WHEN SG2.cServiceGroup = 'Property Rates' AND T.fExclusiveAmount = 0 THEN 0
			WHEN iUnits > 0 THEN iUnits
			WHEN iUnits = 0 AND fExclusiveAmount > 0 THEN 1
			WHEN iUnits = 0 AND fExclusiveAmount < 0 THEN -1
			ELSE 0 END) FROM _mtblTransactions T 
		LEFT JOIN _mtblRateTariffBands RTB2 ON T.iRateTariffBandID = RTB2.idRateTariffBands
		LEFT JOIN _mtblPropertyPortions PP ON T.iPortionID = PP.idPropertyPortions
		LEFT JOIN _mtblServices S2 ON T.iServiceID = S2.idService
		LEFT JOIN _mtblServiceGroups SG2 ON S2.iServiceGroupID = SG2.idServiceGroup
		LEFT JOIN _etblPeriod P2 ON T.iPeriodID = P2.idPeriod
		WHERE T.iRateTariffID = RTB.iRateTariffID AND P2.iYearID = @YearID - 1 
		AND T.iRateTariffBandID IN ((SELECT RTB2.idRateTariffBands FROM _mtblRateTariffBands RTB2 
								LEFT JOIN _etblPeriod P_Start2 ON RTB2.iFromPeriodID = P_Start2.idPeriod
								LEFT JOIN _etblPeriod P_End2 ON RTB2.iToPeriodID = P_End2.idPeriod
			WHERE RTB2.iRateTariffID = RTB.iRateTariffID AND RTB2.fToValue = RTB.fToValue 
				AND P_Start2.iYearID <= @YearID-1 AND P_End2.iYearID >= @YearID-1 UNION ALL SELECT RTB.idRateTariffBands)))

	,LastYearExclAmount = (SELECT SUM(fExclusiveAmount) FROM _mtblTransactions T 
		LEFT JOIN _etblPeriod P2 ON T.iPeriodID = P2.idPeriod
		WHERE T.iRateTariffID = RTB.iRateTariffID AND P2.iYearID = @YearID - 1 
		AND T.iRateTariffBandID IN ((SELECT RTB2.idRateTariffBands FROM _mtblRateTariffBands RTB2 
								LEFT JOIN _etblPeriod P_Start2 ON RTB2.iFromPeriodID = P_Start2.idPeriod
								LEFT JOIN _etblPeriod P_End2 ON RTB2.iToPeriodID = P_End2.idPeriod
			WHERE RTB2.iRateTariffID = RTB.iRateTariffID AND RTB2.fToValue = RTB.fToValue 
				AND P_Start2.iYearID <= @YearID-1 AND P_End2.iYearID >= @YearID-1 UNION ALL SELECT RTB.idRateTariffBands)))

	/*Last 12 month usage:*/
	,Last12MUnitUsage = (SELECT SUM(CASE 
			WHEN SG2.cServiceGroup = 'Property Rates' AND COALESCE(PP.iValuationRollID,0) <> 0  AND T.fExclusiveAmount > 0 THEN PP.fPortionLandValue / 12
			WHEN SG2.cServiceGroup = 'Property Rates' AND T.fExclusiveAmount < 0 THEN T.fExclusiveAmount / RTB2.fBandAmount
			WHEN SG2.cServiceGroup = 'Property Rates' AND T.fExclusiveAmount = 0 THEN 0
			WHEN iUnits > 0 THEN iUnits
			WHEN iUnits = 0 AND fExclusiveAmount > 0 THEN 1
			WHEN iUnits = 0 AND fExclusiveAmount < 0 THEN -1
			ELSE 0 END) FROM _mtblTransactions T 
		LEFT JOIN _mtblRateTariffBands RTB2 ON T.iRateTariffBandID = RTB2.idRateTariffBands
		LEFT JOIN _mtblPropertyPortions PP ON T.iPortionID = PP.idPropertyPortions
		LEFT JOIN _mtblServices S2 ON T.iServiceID = S2.idService
		LEFT JOIN _mtblServiceGroups SG2 ON S2.iServiceGroupID = SG2.idServiceGroup
		LEFT JOIN _etblPeriod P2 ON T.iPeriodID = P2.idPeriod
		WHERE T.iRateTariffID = RTB.iRateTariffID AND T.iPeriodID < @CurrentPeriodID AND T.iPeriodID >= @CurrentPeriodID - 12 
		AND T.iRateTariffBandID IN ((SELECT RTB2.idRateTariffBands FROM _mtblRateTariffBands RTB2 
								LEFT JOIN _etblPeriod P_Start2 ON RTB2.iFromPeriodID = P_Start2.idPeriod
								LEFT JOIN _etblPeriod P_End2 ON RTB2.iToPeriodID = P_End2.idPeriod

			WHERE RTB2.iRateTariffID = RTB.iRateTariffID AND RTB2.fToValue = RTB.fToValue 
				AND P_Start2.iYearID <= @YearID-1 AND P_End2.iYearID >= @YearID-1 UNION ALL SELECT RTB.idRateTariffBands))),

	Last12MExclAmount = (SELECT SUM(fExclusiveAmount) FROM _mtblTransactions T 
		LEFT JOIN _etblPeriod P2 ON T.iPeriodID = P2.idPeriod
		WHERE T.iRateTariffID = RTB.iRateTariffID AND T.iPeriodID < @CurrentPeriodID AND T.iPeriodID >= @CurrentPeriodID - 12 
		AND T.iRateTariffBandID IN ((SELECT RTB2.idRateTariffBands FROM _mtblRateTariffBands RTB2 
								LEFT JOIN _etblPeriod P_Start2 ON RTB2.iFromPeriodID = P_Start2.idPeriod
								LEFT JOIN _etblPeriod P_End2 ON RTB2.iToPeriodID = P_End2.idPeriod

			WHERE RTB2.iRateTariffID = RTB.iRateTariffID AND RTB2.fToValue = RTB.fToValue 
				AND P_Start2.iYearID <= @YearID-1 AND P_End2.iYearID >= @YearID-1 UNION ALL SELECT RTB.idRateTariffBands))),
	fBandAmount as CurrentYearRate
	,CASE WHEN COALESCE(RTB.cDescription,'') <> '' THEN RTB.cDescription ELSE 'RTB to: ' + CAST(RTB.fToValue as varchar(100)) + ' / V: ' + CAST(RTB.fBandAmount as varchar(100)) END as RTBDesc
	--,* 
	from _mtblRateTariffBands RTB
	LEFT JOIN _mtblRateTariffs RT ON RTB.iRateTariffID = RT.idRateTariffs
	LEFT JOIN _mtblServices S ON RT.iRateTariffServiceID = S.idService
	LEFT JOIN _mtblServiceGroups SG ON S.iServiceGroupID = SG.idServiceGroup
	LEFT JOIN _etblPeriod P_Start ON RTB.iFromPeriodID = P_Start.idPeriod
	LEFT JOIN _etblPeriod P_End ON RTB.iToPeriodID = P_End.idPeriod
	WHERE 
		/*Applicable RTB for the budgeting year:*/
		P_Start.iYearID <= @YearID AND P_End.iYearID >= @YearID ) R
WHERE idServiceGroup = @ServiceGroupId
ORDER BY LastYearUnitUsage DESC";
            // Any failure, including an SQL error raised by the query, is caught below and
            // returned instead of thrown.
            try
            {
                // @BudgetYear receives budgetYearId and @ServiceGroupId filters the outer query,
                // which orders rows by last-year usage, highest first. Usage and amount sums with
                // no matching transactions become 0. CurrentYearExclAmount is the band rate times
                // last-year units, so rate 2.50 and 1,000 units give 2,500, and
                // Current12MExclAmount uses the window's units the same way. PriorYearRate takes
                // the matching prior-year band with the latest end period, then the highest id,
                // and stays NULL when none matches. A band without a description is labelled with
                // its fToValue and rate.
                return ActionResultHelpers.ReturnValid(Core.Database.FillTable(sql,
                    new Dictionary<string, object>{ { "@BudgetYear", budgetYearId }, { "@ServiceGroupId", serviceGroupId } }));

            }
            catch (System.Exception e)
            {
                // The failed result carries no table, only the caught exception.
                return ActionResultHelpers.ReturnFailedException<DataTable>(null, e);
            }
        }
    }
}
