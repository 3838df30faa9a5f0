/*
 * Serves KPI actuals for an SDBIP: reading, saving and approving them, and deriving the spend and
 * budget for the months each actual covers. Spend comes from general ledger balances. Budget comes
 * from the monthly amount columns of the active budget year. Both are limited to the accounts
 * linked to the actual's KPI. Both first resolve the actual's year, start month and end month,
 * either per SDBIP through GetKpiActualsWithMonthInfo or per actual through
 * GetKpiActualWithMonthInfo, and then pass those bounds into the SQL. ApproveActuals marks a batch
 * finished only when all of its actuals are complete.
 */
using ElriDex;
using ElriDex.Enums;
using Severity = ElriDex.Enums.Severity;
using ElriDex.Helpers;
using ElriDex.Models;
using ElriDex.UserModule.Enums;
using ElriDex.UserModule.Models;
using ElriDex.UserModule.Services;
using Lordenix;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Models.PMS;
using BudgetModule.BLL.Structs;
using System.Linq;
using System.Text;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Http;
using System.Threading.Tasks;
using System.ComponentModel.Composition;
using LicenseV2ModuleApi.Models;
using Evoflow;
using TorviVan.Controllers;
using BudgetModule.BLL.Exceptions;
using Lordenix.Data.Databases;

namespace BudgetModule.BLL.Services.PMS
{
    public class KpiActualService : BaseController<KpiActual>
    {

        /// <summary>
        /// Filled by the composition call at the start of ApproveActuals, so it is unset before
        /// that call runs.
        /// </summary>
        [Import]
        IUserService userService;

        public KpiActualService(LordenixCore core) : base(core) { }
        public ActionResult<IEnumerable<KpiActual>> GetBySdbip(long id)
        {
            // The WHERE on Header.SdbipId discards rows that the LEFT JOINs leave without a
            // header, so only actuals whose KPI sits under a header of this SDBIP come back.
            DataTable result = Core.Database.FillTable($@"SELECT Actual.* FROM {new KpiActual(Core).TableName} Actual
				LEFT JOIN {new Kpi(Core).TableName} Kpi ON Actual.KpiId = Kpi.ID
				LEFT JOIN {new KpiHeader(Core).TableName} Header ON Header.ID = Kpi.KpiHeaderId
				WHERE Header.SdbipId = @id", new Dictionary<string, object> { { "@id", id } });
            var actuals = new List<KpiActual>();
            // Each row becomes its own KpiActual bound to this Core; an SDBIP with no actuals
            // yields a valid, empty sequence.
            foreach (DataRow row in result.Rows)
            {
                var actual = new KpiActual(Core);
                actual.LoadFromDataRow(row);
                actuals.Add(actual);
            }
            return ActionResultHelpers.ReturnValid(actuals.AsEnumerable());
        }
        /// <summary>
        /// Null input fails first, then validation; data.Save() runs only when GetValidationErrors
        /// reports no errors, and the same object is returned on success.
        /// </summary>
        public override ActionResult<KpiActual> Save(KpiActual data)
        {
            if (data == null)
            {
                return ActionResultHelpers.ReturnFailedMessage(data, nameof(data));
            }
            var errors = data.GetValidationErrors();
            if (errors.HasErrors())
            {
                return ActionResultHelpers.ReturnFailedErrorCollection(data, errors);
            }
            data.Save();
            return ActionResultHelpers.ReturnValid(data);
        }
        public async Task<bool> ApproveActuals(Batch actualBatch)
        {
            // Must run before userService is read on the next lines, because the [Import] field is
            // only set by this composition.
            CompositionHelper.MefCompose(this);
            var period = new PmsPeriod(Core).LoadById(actualBatch.PmsPeriodId);
            var requestor = userService.GetById(actualBatch.ResponsiblePersonId);
            // The overview is scoped to the batch's responsible person and department, and to the
            // year and period of the batch's PMS period.
            var actuals = await new ActualOverviewService(Core).GetOverview(actualBatch.ResponsiblePersonId, period.YearId, period.ID, actualBatch.DepartmentId, false);
            
            // Starts true, so an empty overview counts as confirmed; any actual with a blank
            // ActualAchieved or with PoeCompleted false turns it false, and the loop still visits
            // every actual.
            var confirmed = true;
            foreach (var actual in actuals)
            {
                var act = actual.Actual;
                if (String.IsNullOrWhiteSpace(act.ActualAchieved) || !act.PoeCompleted)
                {
                    confirmed = false;
                }
            }
            // Only a fully confirmed batch moves to Finished in both its batch status and its
            // workflow status; otherwise both keep their current values.
            actualBatch.Status = confirmed
                ? Enums.Enums.BatchStatus.Finished
                : actualBatch.Status;
            actualBatch.WorkflowStatus = confirmed
                ? WorkflowStatus.Finished
                : actualBatch.WorkflowStatus;
            // LoadWorkflow comes first so that WorkflowId is populated before it is cast for the
            // FlowStatus.
            actualBatch.LoadWorkflow();
            var status = new FlowStatus((int)actualBatch.WorkflowId, Core.Database)
            {
                CategoryID = (int)Enums.Enums.WorkflowCategories.Actuals,
				ObjectID = (int)actualBatch.ID                       
			};
            // The requestor's EvolutionUserId fills both user arguments, and the status row is
            // written before the batch is saved; the return value is the same flag that chose the
            // statuses.
            status.SaveToDatabase(status.ObjectID, status.CategoryID, (int)requestor.EvolutionUserId, (int)requestor.EvolutionUserId);
            actualBatch.Save();
            return confirmed;
		}
        public DataTable GetActualExpenditure(long actualId)
        {
            // Sums debit minus credit, each rounded to two decimals, over balances in the actual's
            // year for accounts linked to its KPI. Periods run from the first period of the start
            // month to the first period of the end month, so StartMonth 1 and EndMonth 3 cover
            // January's first period through March's first period. COALESCE turns no matching rows
            // into 0.
            var query = @"
-- Actual expenditure for a kpi actual in the months the actual describes
SELECT COALESCE(
	SUM(
		ROUND(Cast(gl.fActualDebit as Decimal(22, 5)), 2) -
		ROUND(Cast(gl.fActualCredit as Decimal(22, 5)), 2)),
	0
) AS TotalCost
FROM _etblAccBlnc gl
LEFT JOIN _etblPeriod p 
	ON gl.iAccBlncPeriodID = p.idPeriod

-- Filter the months to take in account on the bounds of the actual
WHERE YEAR(p.dPeriodDate) = (SELECT 
	YEAR(dPeriodDate) 
	FROM _etblPeriodYear 
	WHERE idYear = @YearId)

-- Month should be between lower and upper bounds.
AND p.idPeriod >=  
	(select top 1 idPeriod from _etblPeriod WHERE iYearID = @yearId AND MONTH(dPeriodDate) = @lowbound)
AND p.idPeriod <= 
	(select top 1 idPeriod from _etblPeriod WHERE iYearID = @yearId AND MONTH(dPeriodDate) = @highbound)

-- Filter the accounts on the accounts linked to the kpi for which we are examining the actual
AND gl.iAccBlncAccountID IN (
	SELECT AE.AccountId 
	FROM " + new KpiAccountLink(Core).TableName + @" KAL
	LEFT JOIN " + new AccountExtension(Core).TableName + @" AE 
		ON AE.ID = KAL.AccountExtensionId
	WHERE KpiId = ( SELECT K.ID FROM " + new KpiActual(Core).TableName + @" KA
		LEFT JOIN " + new Kpi(Core).TableName + @" K ON K.ID = KA.KpiId
		WHERE KA.ID = @KpiActualId 
	)
)";

			// Here the start month comes from PeriodTypeHelper through GetKpiActualWithMonthInfo,
			// whereas GetActualExpenditures takes it from the Sequence-based CASE in
			// GetKpiActualsWithMonthInfo.
			KpiActualBase result = GetKpiActualWithMonthInfo(actualId);
			return Core.Database.FillTable(query, new Dictionary<string, object> { { "@YearId", result.YearId }, { "@lowbound", result.StartMonth }, { "@highbound", result.EndMonth }, { "@KpiActualId", result.KpiActualId } });
        }
        public ActionResult<IEnumerable<KpiActualExpenditure>> GetActualExpenditures(long sdbipId)
        {
            // Same ledger query as GetActualExpenditure, run once for each actual of the SDBIP
            // with that actual's own bounds.
            var query = @"
-- Actual expenditure for a kpi actual in the months the actual describes
SELECT COALESCE(SUM(ROUND(Cast(gl.fActualDebit as Decimal(22,5)),2)-ROUND(Cast(gl.fActualCredit as Decimal(22,5)),2)), 0) AS TotalCost
FROM _etblAccBlnc gl
LEFT JOIN _etblPeriod p 
	ON gl.iAccBlncPeriodID = p.idPeriod

-- Filter the months to take in account on the bounds of the actual
WHERE YEAR(p.dPeriodDate) = (SELECT 
	YEAR(dPeriodDate) 
	FROM _etblPeriodYear 
	WHERE idYear = @YearId)

-- Month should be between lower and upper bounds.
AND p.idPeriod >=  
	(select top 1 idPeriod from _etblPeriod WHERE iYearID = @yearId AND MONTH(dPeriodDate) = @lowbound)
AND p.idPeriod <= 
	(select top 1 idPeriod from _etblPeriod WHERE iYearID = @yearId AND MONTH(dPeriodDate) = @highbound)

AND gl.iAccBlncAccountID IN (
	-- Filter the accounts on the accounts linked to the kpi for which we are examining the actual
	SELECT AE.AccountId FROM " + new KpiAccountLink(Core).TableName + @" KAL
	LEFT JOIN " + new AccountExtension(Core).TableName + @" AE 
		ON AE.ID = KAL.AccountExtensionId
	WHERE KpiId = ( SELECT K.ID FROM " + new KpiActual(Core).TableName + @" KA
		LEFT JOIN " + new Kpi(Core).TableName + @" K ON K.ID = KA.KpiId
		WHERE KA.ID = @KpiActualId 
	)
)";

			DataTable dataTable = GetKpiActualsWithMonthInfo(sdbipId);
			var expenditures = new List<KpiActualExpenditure>();
			foreach(DataRow row in dataTable.Rows)
			{
				// Sequence, YearId and both month bounds are read with 0 as their fallback value.
				var expenditure = new KpiActualExpenditure
				{
					KpiActualId = row.FieldOrDefault<long>("ID"),
					Sequence = row.FieldOrDefault<int>("Sequence", 0),
					YearId = row.FieldOrDefault<int>("YearId", 0),
					StartMonth = row.FieldOrDefault<int>("StartMonth", 0),
					EndMonth = row.FieldOrDefault<int>("EndMonth", 0)
				};
				DataTable expenditureTable = Core.Database.FillTable(query, new Dictionary<string, object> { { "@YearId", expenditure.YearId }, { "@lowbound", expenditure.StartMonth }, { "@highbound", expenditure.EndMonth }, { "@KpiActualId", expenditure.KpiActualId } });
				// An aggregate without GROUP BY yields exactly one row, so any other count is
				// treated as an error, and the exception abandons the whole list rather than
				// skipping this actual.
				if(expenditureTable.Rows.Count != 1)
				{
					throw new DataException("Ambiguous data received when querying for actual expenditure");
				}
				expenditure.ActualExpenditure = expenditureTable.Rows[0].FieldOrDefault<decimal>("TotalCost");
				expenditures.Add(expenditure);

			}

			return ActionResultHelpers.ReturnValid(expenditures.AsEnumerable());
		}
        /// <summary>
        /// Gets the actual budgeted amount for a kpi actual between the proper date bounds from the active corporate budget for the actual's year.
        /// </summary>
        /// <param name="actualId"></param>
        /// <returns></returns>
        public DataTable GetActualBudget(long actualId)
        {
            // monthString is not a column but a placeholder that GetBudgetTable replaces with the
            // sum of the month columns in the actual's range. Budget lines are limited to account
            // extensions linked to the actual's KPI and to the active budget year of the goals for
            // the given year.
            var query = $@"SELECT Sum(monthString) AS ActualBudget FROM {new BudgetLine(Core).TableName} BL
									LEFT JOIN {new BudgetYear(Core).TableName} BuY ON BuY.ID = BL.BudgetYearId
									LEFT JOIN {new SdbipGoals(Core).TableName} G ON G.ID = BuY.SdbipGoalsId
									WHERE BL.AccountExtensionId IN (
											SELECT AE.ID FROM {new KpiAccountLink(Core).TableName} KAL
											LEFT JOIN {new AccountExtension(Core).TableName} AE ON AE.ID = KAL.AccountExtensionId
											LEFT JOIN {new KpiActual(Core).TableName} KA ON KA.KpiId = KAL.KpiId
											WHERE KA.ID = @KpiActualsId
										)
										AND G.YearId = @YearsId
										AND BuY.IsActiveBudget = 1";
			KpiActualBase result = GetKpiActualWithMonthInfo(actualId);
			return GetBudgetTable(query, result);
		}
		public ActionResult<IEnumerable<KpiActualBudget>> GetActualBudgets(long sdbipId)
        {
            // Same placeholder query as GetActualBudget, evaluated once for each actual of the
            // SDBIP.
            var query = $@"SELECT Sum(monthString) AS ActualBudget FROM {new BudgetLine(Core).TableName} BL
									LEFT JOIN {new BudgetYear(Core).TableName} BuY ON BuY.ID = BL.BudgetYearId
									LEFT JOIN {new SdbipGoals(Core).TableName} G ON G.ID = BuY.SdbipGoalsId
									WHERE BL.AccountExtensionId IN (
											SELECT AE.ID FROM {new KpiAccountLink(Core).TableName} KAL
											LEFT JOIN {new AccountExtension(Core).TableName} AE ON AE.ID = KAL.AccountExtensionId
											LEFT JOIN {new KpiActual(Core).TableName} KA ON KA.KpiId = KAL.KpiId
											WHERE KA.ID = @KpiActualsId
										)
										AND G.YearId = @YearsId
										AND BuY.IsActiveBudget = 1";

			DataTable dataTable = GetKpiActualsWithMonthInfo(sdbipId);
			var budgets = new List<KpiActualBudget>();
			// One query runs per actual, and an ambiguous result for any actual throws from
			// GetActualBudgetFromDataRow, so no partial list is returned.
			foreach(DataRow row in dataTable.Rows)
			{
				var budget = GetActualBudgetFromDataRow(query, row);
				budgets.Add(budget);
			}
			return ActionResultHelpers.ReturnValid(budgets.AsEnumerable());
		}
        /// <summary>
        /// Turns one row from GetKpiActualsWithMonthInfo into month bounds, runs the budget query
        /// for them, and copies the bounds into the result beside the summed amount.
        /// </summary>
        private KpiActualBudget GetActualBudgetFromDataRow(string budgetQuery, DataRow row)
        {
			KpiActualBase kpiActual = new KpiActualBase
			{
				KpiActualId = row.FieldOrDefault<long>("ID"),
				Sequence = row.FieldOrDefault<int>("Sequence", 0),
				YearId = row.FieldOrDefault<int>("YearId", 0),
				StartMonth = row.FieldOrDefault<int>("StartMonth", 0),
				EndMonth = row.FieldOrDefault<int>("EndMonth", 0)
			};
			DataTable dataTable = GetBudgetTable(budgetQuery, kpiActual);
			// The sum has no GROUP BY and so yields one row; any other count raises
			// BudgetModuleException.
			if(dataTable.Rows.Count != 1)
			{
				throw new BudgetModuleException("Ambiguous data received when querying for actual budgets");
			}
			return new KpiActualBudget
			{
				ActualBudget = dataTable.Rows[0].FieldOrDefault<decimal>("ActualBudget"),
				KpiActualId = kpiActual.KpiActualId,
				Sequence = kpiActual.Sequence,
				YearId = kpiActual.YearId,
				StartMonth = kpiActual.StartMonth,
				EndMonth = kpiActual.EndMonth
			};
		}
        /// <summary>
        /// Builds the month-column sum and splices it into the query in place of monthString. For
        /// example, StartMonth 3 and EndMonth 5 give MarAmount + AprAmount + MayAmount, and
        /// StartMonth 11 and EndMonth 2 wrap to NovAmount + DecAmount + JanAmount + FebAmount.
        /// </summary>
        private DataTable GetBudgetTable(string budgetQuery, KpiActualBase result)
        {
			StringBuilder monthSum = new StringBuilder();
			// If the actual is withing a year, the month sum is relatively easy
			if(result.StartMonth <= result.EndMonth)
			{
				for (int i = result.StartMonth; i <= result.EndMonth; i++)
				{
					// No separator goes before the first column, so equal bounds give a single
					// column name.
					if(i != result.StartMonth)
					{
						monthSum.Append(" + ");

					}
					monthSum.Append(MonthColumnTitle(i));
				}
			}
			// If the actual is NOT within a year, the logic becomes more complex. First we iterate to the end of the year...
			else
			{
				for (int i = result.StartMonth; i <= 12; i++)
				{
					if (i != result.StartMonth)
					{
						monthSum.Append(" + ");
					}
					monthSum.Append(MonthColumnTitle(i));
				}
				// ...then we iterate over the beginning of the year upto the end of the actual
				for (int i = 1; i <= result.EndMonth; i++)
				{
					// Always prefixed, because the first loop has already appended at least the
					// start month's column.
					monthSum.Append(" + ");
					monthSum.Append(MonthColumnTitle(i));
				}
			}

			// Replace is plain text substitution over the whole query, so the word monthString
			// must appear only where the sum belongs.
			string finalBudgetQuery = budgetQuery.Replace("monthString", monthSum.ToString());
			DataTable dataTable = Core.Database.FillTable(finalBudgetQuery, new Dictionary<string, object>
			{
				{"@monthString", monthSum.ToString() },
				{"@YearsId", result.YearId },
				{"@KpiActualsId", result.KpiActualId }
			});
			return dataTable;
		}
        public override ErrorCollection CanDelete(KpiActual data)
        {
			var errors = new ErrorCollection();
			string query = $"SELECT COUNT(ID) FROM {new KpiRating(Core).TableName} WHERE KpiActualId = @id";
			// Any rating that references the actual produces a warning rather than an error;
			// otherwise the returned collection is empty.
			if(Core.Database.RunScalar<int>(query, new Dictionary<string, object> { { "id", data.ID } }) > 0)
			{
				errors.Add(Severity.Warning, "This KPI actual has ratings filled in");
			}
			return errors;
		}
        /// <summary>
        /// Get's all kpi actuals linked to an SDBIP along with month-related information
        /// such as start and month and previous actuals, such that the budgeted amounts
        /// can be calculated before returning a list of KpiActualBudgets.
        /// </summary>
        /// <param name="sdbipId"></param>
        /// <returns></returns>
        private DataTable GetKpiActualsWithMonthInfo(long sdbipId)
        {
            // EndMonth is the month of the period's end date, and StartMonth depends on Sequence.
            // For sequences 0, 1, 3 and 4 it is two months earlier, so end month 9 gives 7. For
            // sequence 2 it is the financial year's start month. Otherwise it is the month after
            // the end month, so end month 6 gives 7, which GetBudgetTable wraps into July through
            // June.
            var query = $@"SELECT KA.ID
								, PP.Sequence
								, PP.YearId
								, StartMonth = CASE
									WHEN PP.Sequence IN (0,1,3,4)
										-- When our actual is a quarterly, calc the start month by subtracting two months
										THEN MONTH(PP.PeriodEndDate) - 2
									WHEN PP.Sequence = 2
										THEN MONTH(EYear.dYearStartDate)
										ELSE MONTH(PP.PeriodEndDate) + 1
									END
								, EndMonth = MONTH(PP.PeriodEndDate)
							FROM {new KpiActual(Core).TableName} KA
								LEFT JOIN {new PmsPeriod(Core).TableName} PP ON PP.ID = KA.PmsPeriodId
								LEFT JOIN _etblPeriodYear EYear ON EYear.idYear = PP.YearId
								LEFT JOIN ( 
									SELECT PrevP.*
										, LAG(PrevP.PeriodEndDate,1,0) OVER (ORDER BY PrevP.YearId, PrevP.Sequence) AS PreviousEndDate
										, LAG(PrevP.PeriodEndDate,2,0) OVER (ORDER BY PrevP.YearId, PrevP.Sequence) AS SecondPreviousEndDate
									FROM {new PmsPeriod(Core).TableName} PrevP 
								) PreviousP ON PreviousP.ID = KA.PmsPeriodId
							WHERE KA.ID IN ( SELECT Actual.ID FROM {new KpiActual(Core).TableName} Actual
								LEFT JOIN {new Kpi(Core).TableName} Kpi ON Actual.KpiId = Kpi.ID
								LEFT JOIN {new KpiHeader(Core).TableName} Header ON Header.ID = Kpi.KpiHeaderId
								WHERE Header.SdbipId = @id )";
			return Core.Database.FillTable(query, new Dictionary<string, object> { { "@id", sdbipId} });
		}
        private KpiActualBase GetKpiActualWithMonthInfo(long actualId)
        {
            // StartMonth is not selected here; it is derived afterwards from EndMonth and
            // PeriodType.
            var query = @"
SELECT 
	actual.ID,
	period.Sequence,
	period.YearId,
	MONTH(period.PeriodEndDate) as EndMonth,
	period.PeriodType
FROM _as_DORDERA_KpiActual actual 
INNER JOIN _as_DORDERA_PmsPeriod period 
ON actual.PmsPeriodId = period.ID
WHERE actual.ID = @id";
            DataTable dataTable = Core.Database.FillTable(query, new Dictionary<string, object> { { "@id", actualId } });

			// Only the first row is used; an id with no matching actual leaves the table empty,
			// and Rows[0] then throws.
			KpiActualBase kpiActual = new KpiActualBase
			{
				KpiActualId = dataTable.Rows[0].FieldOrDefault<long>("ID"),
				Sequence = dataTable.Rows[0].FieldOrDefault<int>("Sequence", 0),
				YearId = dataTable.Rows[0].FieldOrDefault<int>("YearId", 0),
				EndMonth = dataTable.Rows[0].FieldOrDefault<int>("EndMonth")
			};
			kpiActual.StartMonth = PeriodTypeHelper.GetStartMonth(kpiActual.EndMonth, (Enums.Enums.PeriodType) dataTable.Rows[0].FieldOrDefault<int>("PeriodType"));
			return kpiActual;
		}
        /// <summary>
        /// Creates a column title based on a month number.
        /// </summary>
        /// <param name="month"></param>
        /// <returns></returns>
        private string MonthColumnTitle(int month)
        {
            // Maps 1 through 12 to the monthly amount column names that GetBudgetTable sums; any
            // other number gives an empty string.
            switch (month)
            {
                case 1:
                    return "JanAmount";
                case 2:
                    return "FebAmount";
                case 3:
                    return "MarAmount";
                case 4:
                    return "AprAmount";
                case 5:
                    return "MayAmount";
                case 6:
                    return "JunAmount";
                case 7:
                    return "JulAmount";
                case 8:
                    return "AugAmount";
                case 9:
                    return "SepAmount";
                case 10:
                    return "OctAmount";
                case 11:
                    return "NovAmount";
                case 12:
                    return "DecAmount";
                default:
                    return "";
            }
        }
    }
}
