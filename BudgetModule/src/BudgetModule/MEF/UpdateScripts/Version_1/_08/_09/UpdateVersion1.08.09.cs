/*
 * Registers six SQL scripts for application version 1.08.09 and database version 16 that rebuild
 * virement and budget figures; each script class supplies a run order, a name, a query with table
 * names taken from model instances, and no parameters. Order 1 sets each virement transaction's
 * budget year, orders 2 and 3 attach period ids by matching first-of-month dates, order 4 copies
 * year ids from SDBIP goals onto budget years, order 5 totals virements per budget extension row,
 * and order 6 rewrites each budget amount as base plus that total. Order 5 reads period ids
 * written by order 3, and order 6 reads order 5's totals.
 */
using static Lordenix.Helpers.ModelCoreProviderHelper;
using Lordenix.Helpers.Update.Abstracts;
using BudgetModule.BLL.Models.Budgeting;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._08._09
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersionV10809 : UpdateVersion
    {
        public UpdateVersionV10809()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            // Listed in the same sequence as their UpdateScriptRunOrder values, 1 through 6.
            UpdateScripts = new List<Lordenix.Helpers.Update.Interfaces.IUpdateScripts>
            {
                new Scripts.ScriptUpdateVirementTransactionBudgetYearId(),
                new Scripts.ScriptUpdateVirementLinesWithPeriodIds(),
                new Scripts.ScriptUpdateVirementTransactionsWithPeriodId(),
                new Scripts.ScriptUpdateBudgetYearWithProperYearId(),
                new Scripts.ScriptUpdateSumTotalVirements(),
                new Scripts.ScriptUpdateBudgetsOnBasisOfNewVirementsSum(),
            };
        }

        public override string ApplicationVersion
        {
            get
            {
                return "1.08.09";
            }
        }
        public override int DatabaseVersion => 16;

        /// <summary>
        /// Checks nothing and has no side effects; all the work for this version lives in the
        /// registered scripts.
        /// </summary>
        public override bool CanRunUpdateScripts()
        {
 
 
            return true;
        }
    }
    namespace Scripts
    {
        /// <summary>
        /// Collects the distinct (year, budget type, account) triples of active budget lines whose
        /// SDBIP is linked to an account, then handles one triple per loop pass: every budget row
        /// in that year's periods, for that account and with an extension row of that budget type,
        /// gets fBudget set to BudgetAmount plus SumTotalVirement, with a null treated as 0. For
        /// example 1000 and -250 give 750, and 1000 with no virement total gives 1000. Deleting the
        /// triple just handled is what lets the WHILE EXISTS loop end; DISTINCT makes each triple a
        /// single row, so each pass removes exactly one.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public class ScriptUpdateBudgetsOnBasisOfNewVirementsSum : Lordenix.Helpers.Update.Interfaces.IUpdateScripts
        {
            /// <summary>
            /// Runs last because fBudget is built from the SumTotalVirement values refreshed by run
            /// order 5.
            /// </summary>
            public int UpdateScriptRunOrder { get { return 6; } }
            public string UpdateScriptName { get { return "Update the budgets on the basis of the just updated sum total of virements"; } }

            public string UpdateScriptQuery
            {
                get
                {
                    return $@"-- Next, retrieve the the active budget types for each period year
SELECT DISTINCT BuY.YearId, BudgetTypeId, A.AccountLink
INTO #Temp
FROM {new BudgetYear().TableName} BuY
LEFT JOIN {new BudgetLine().TableName} BL ON BUY.ID = BL.BudgetYearId
LEFT JOIN {new SdbipGoals().TableName} SG ON SG.ID = BuY.SdbipGoalsId
LEFT JOIN {new Sdbip().TableName} S ON S.ID = SG.SdbipId
LEFT JOIN {new AccountExtension(CoreFetcher.Invoke()).TableName} AE ON AE.SdbipId = S.ID
LEFT JOIN Accounts A ON AE.AccountId = A.AccountLink
WHERE IsActiveBudget = 1 AND AccountLink IS NOT NULL

-- declare variables to use while looping through the temp table
DECLARE @YearId int
DECLARE @BudgetTypeId bigint
DECLARE @AccountLink int

-- Loop through active budgets
WHILE EXISTS(SELECT * FROM #Temp)
BEGIN
	-- select the year and budgettype we are currently looking at in our loop
	SELECT TOP 1 
		@YearId = YearId 
		,@BudgetTypeId = BudgetTypeId
		,@AccountLink = AccountLink
	FROM #Temp

	-- update the etblBudget table with the budgetAmount and virements 
	UPDATE B
	SET B.fBudget = COALESCE(BE.BudgetAmount,0) + COALESCE(BE.SumTotalVirement,0)
	FROM _etblBudgets B
	LEFT JOIN {new EtblBudgetsExtention().TableName} BE ON B.idBudgets = BE.IdBudgets
	LEFT JOIN _etblPeriod P ON B.iBudgetPeriodID = P.idPeriod
	WHERE P.iYearID = @YearId AND BE.BudgetTypeId = @BudgetTypeId AND B.iBudgetAccountID = @AccountLink
	
	-- delete the year and budgettype from the table so the loop will go to the next row
	DELETE FROM #Temp WHERE YearId = @YearId AND BudgetTypeId = @BudgetTypeId AND AccountLink = @AccountLink
END

DROP TABLE #Temp";

                }
                
            }
            /// <summary>
            /// Builds a new empty dictionary on each read; the query uses no parameters.
            /// </summary>
            public Dictionary<string, object> Parameters { get { return new Dictionary<string, object>(); } }
        }
        /// <summary>
        /// Recomputes SumTotalVirement for every extension row as the sum of transaction amounts
        /// that share its budget's period, account and budget type and belong to a batch with
        /// Status 4, so 200 and -50 give 150. Rows with no such transaction drop out of the grouped
        /// subquery, because the Status filter discards null batches, so the outer LEFT JOIN and
        /// COALESCE set them to 0 rather than leaving an old total.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public class ScriptUpdateSumTotalVirements : Lordenix.Helpers.Update.Interfaces.IUpdateScripts
        {
            public int UpdateScriptRunOrder { get { return 5; } }
            public string UpdateScriptName { get { return "Update the sum total of virements on the EtblBudgetsExtension table"; } }

            /// <summary>
            /// Matches on VT.PeriodId, so transactions left without a period by run order 3 add
            /// nothing to any total.
            /// </summary>
            public string UpdateScriptQuery
            {
                get
                {
                    return $@"-- First update the total virement in the etblbudgetextension table with the sum of the virement transactions
UPDATE BENew
SET BENew.SumTotalVirement = COALESCE(Info.SumVirement, 0)
FROM {new EtblBudgetsExtention().TableName} BENew 
LEFT JOIN (
	SELECT BE.ID, BE.IdBudgets, SUM(VT.Amount) AS SumVirement FROM {new EtblBudgetsExtention().TableName} BE
	LEFT JOIN _etblBudgets B ON B.idBudgets = BE.IdBudgets
	LEFT JOIN {new VirementTransaction().TableName} VT ON VT.PeriodId = B.iBudgetPeriodID AND VT.AccountId = B.iBudgetAccountID AND BE.BudgetTypeId = VT.BudgetTypeId
	LEFT JOIN {new VirementBatch().TableName} VB ON VT.VirementBatchId = VB.ID
	WHERE VB.Status = 4
	GROUP BY BE.ID, BE.IdBudgets ) Info ON Info.ID = BENew.ID";

                }
                
            }
            public Dictionary<string, object> Parameters { get { return new Dictionary<string, object>(); } }
        }
        /// <summary>
        /// Sets each budget year's YearId to the YearId of its SDBIP goal; COALESCE keeps the
        /// current value when there is no goal row or its YearId is null, so no budget year is
        /// blanked.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public class ScriptUpdateBudgetYearWithProperYearId : Lordenix.Helpers.Update.Interfaces.IUpdateScripts
        {
            public int UpdateScriptRunOrder { get { return 4; } }
            public string UpdateScriptName { get { return "Update the virement transactions with period id"; } }

            public string UpdateScriptQuery
            {
                get
                {
                    return $@"--Ensure that the BudgetYear is set properly on the _AS_DORDERA_BudgetYear
Update B 
 Set B.Yearid = COALESCE(S.YearId,B.Yearid,B.Yearid)
 from  {new BudgetYear().TableName} B
LEFT JOIN {new SdbipGoals().TableName} S on B.SdbipGoalsId = S.ID";

                }
                
            }
            public Dictionary<string, object> Parameters { get { return new Dictionary<string, object>(); } }
        }
        /// <summary>
        /// Sets each virement transaction's PeriodId to the period whose date, moved back to the
        /// first of its month, equals VirementDate. The shift subtracts the day number minus one,
        /// so a period dated the 31st moves back 30 days to the 1st; a VirementDate that is not a
        /// first-of-month date finds no period, and the LEFT JOIN then writes null.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public class ScriptUpdateVirementTransactionsWithPeriodId : Lordenix.Helpers.Update.Interfaces.IUpdateScripts
        {
            public int UpdateScriptRunOrder { get { return 3; } }
            public string UpdateScriptName { get { return "Update the virement transactions with period id"; } }

            public string UpdateScriptQuery
            {
                get
                {
                    return $@"-- Add the PeriodId references to virement transaction
 UPDATE VT
SET VT.PeriodId = P.idPeriod
FROM {new VirementTransaction().TableName} VT
  LEFT JOIN _etblPeriod P on (select CONVERT(DATE,dateadd(dd,-(day(P.dPeriodDate)-1),P.dPeriodDate)) )= VT.VirementDate";
                }
                
            }
            public Dictionary<string, object> Parameters { get { return new Dictionary<string, object>(); } }
        }
        /// <summary>
        /// Applies the same first-of-month match twice, once for FromDate and once for ToDate, each
        /// through its own alias of the period table; either end with no matching period gets a
        /// null id.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public class ScriptUpdateVirementLinesWithPeriodIds : Lordenix.Helpers.Update.Interfaces.IUpdateScripts
        {
            public int UpdateScriptRunOrder { get { return 2; } }
            public string UpdateScriptName { get { return "Update the virement lines with period ids"; } }

            public string UpdateScriptQuery
            {
                get
                {
                    return $@"-- Add the period ID references:
UPDATE V
 Set 
  V.FromPeriod = Pfrom.idPeriod,
  V.ToPeriod = pto.idPeriod
 FROM {new VirementLine().TableName} V
 LEFT JOIN _etblPeriod Pfrom on (select CONVERT(DATE,dateadd(dd,-(day(Pfrom.dPeriodDate)-1),Pfrom.dPeriodDate)) ) = V.FromDate --Join on date, first of the month
 LEFT JOIN _etblPeriod Pto on (select CONVERT(DATE,dateadd(dd,-(day(Pto.dPeriodDate)-1),Pto.dPeriodDate)) )= V.ToDate;";

                }
                
            }
            public Dictionary<string, object> Parameters { get { return new Dictionary<string, object>(); } }
        }

        /// <summary>
        /// Sets each virement transaction's BudgetYearId to the BudgetYearId of a budget line whose
        /// SDBIP goal year equals the batch's FilterYearId and whose budget type and account equal
        /// the transaction's. When no such line exists, the LEFT JOINs write null.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public class ScriptUpdateVirementTransactionBudgetYearId : Lordenix.Helpers.Update.Interfaces.IUpdateScripts
        {
            public int UpdateScriptRunOrder { get { return 1; } }
            public string UpdateScriptName { get { return "Update the budgetyearId to refer to the DORDERA BudgetYear, not the etblBudgetPeriodYear"; } }

            public string UpdateScriptQuery
            {
                get
                {
                    return $@"-- Update the budgetyearId to refer to the DORDERA BudgetYear, not the etblBudgetPeriodYear
UPDATE {new VirementTransaction().TableName}
	SET BudgetYearId = BudgetExtended.BudgetYearId
	FROM {new VirementTransaction().TableName} VT
	left join {new VirementLine().TableName} VL ON VL.ID = VT.VirementLineId
	LEFT JOIN {new VirementBatch().TableName} VB ON VB.ID = VT.VirementBatchId
	LEFT JOIN (
		SELECT L.AccountExtensionId, L.BudgetYearId, AE.AccountId, Y.BudgetTypeId, SG.YearId FROM {new BudgetLine().TableName} L
		LEFT JOIN {new AccountExtension(CoreFetcher.Invoke()).TableName} AE ON L.AccountExtensionId = AE.ID
		LEFT JOIN {new BudgetYear().TableName} Y ON L.BudgetYearId = Y.ID
		LEFT JOIN {new SdbipGoals().TableName} SG ON Y.SdbipGoalsId = SG.ID
	) BudgetExtended ON BudgetExtended.YearId = VB.FilterYearId 
			AND BudgetExtended.BudgetTypeId = VT.BudgetTypeId
			AND BudgetExtended.AccountId = VT.AccountId";
                }
                
            }
            public Dictionary<string, object> Parameters { get { return new Dictionary<string, object>(); } }
        }
    }
}
