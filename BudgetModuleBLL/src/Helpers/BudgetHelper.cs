/*
 * Posts budget years into the _etblBudgets table and answers related lookups. PostBudgets drives
 * the main path: for each period of the year and each budget line it picks that month's amount. It
 * inserts or updates the _etblBudgets row with the amount plus any virement recorded for the
 * budget type, then upserts the matching EtblBudgetsExtention record. Finally it marks this year
 * as the active one for its goals. Other members walk period years, resolve budget-year ids, and
 * step through budget types ordered by SequenseNumber to decide whether the preceding type is
 * approved.
 */
using Lordenix;
using ElriDex.Enums;
using Severity = ElriDex.Enums.Severity;
using ElriDex.Models;
using ElriDex.Models.Exceptions;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Models.Budgeting;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BudgetModule.BLL.Helpers
{
    public class BudgetHelper
    {
        private readonly LordenixCore Core;

        public BudgetHelper(LordenixCore core)
        {
            Core = core;
        }

        /// <summary>
        /// Walks all period years in start-date order and collects rows from yearStartId through
        /// yearEndId inclusive. With ids 5, 6, 7, 8 in that order, (6, 7) yields 6 and 7. If
        /// yearStartId never appears, the result is empty. If yearEndId comes before it, the loop
        /// breaks before anything is collected. If yearEndId is absent, collection runs to the last
        /// year.
        /// </summary>
        public List<DataRow> GetYears(int yearStartId, int yearEndId)
        {
            DataTable periodYears = Core.Database.FillTable("select idYear, cYearDescription, dYearStartDate from _etblPeriodYear order by dYearStartDate asc");
            List<DataRow> years = new List<DataRow>();
            bool yearsStart = false;
            foreach (DataRow year in periodYears.Rows)
            {
                if (Convert.ToInt32(year["idYear"]) == yearStartId)
                {
                    yearsStart = true;
                }

                if (yearsStart)
                {
                    years.Add(year);
                }

                // The end check follows the Add, so the end year itself is included.
                if (Convert.ToInt32(year["idYear"]) == yearEndId)
                {
                    break;
                }
            }

            return years;
        }

        /// <summary>
        /// Checks if there is an approved budget for the given budget year. It will output a error otherwise.
        /// </summary>
        /// <param name="yearId"></param>
        /// <returns></returns>
        public ErrorCollection IsBudgetYearApproved(long yearId)
        {
            // An empty collection means the year is approved; otherwise it holds one error.
            var errors = new ErrorCollection();

            var year = new BudgetYear(Core).LoadById(yearId);
            if (year.WorkflowStatus != WorkflowStatus.Approved)
            {
                errors.Add(Severity.Error, "The provided year has not been approved yet!");
            }

            return errors;
        }

        /// <summary>
        /// Order matters here. Each _etblBudgets row must exist before
        /// CreateUpdateEtblBudgetExtention reads its idBudgets. The active flag is cleared for
        /// every year of the goals before this year is set active and saved, so it ends as the only
        /// active one.
        /// </summary>
        public void PostBudgets(BudgetYear year, long authenticatedUserId)
        {
            var periods = GetBudgetPeriods(year.StartPeriod);
            foreach (DataRow period in periods.Rows)
            {
                int periodId = period.FieldOrDefault<int>("idPeriod");
                var periodDate = period.FieldOrDefault<DateTime>("dPeriodDate");

                foreach (var line in year.BudgetLines)
                {
                    // -1 means no row exists yet for this period and account, so a new one is
                    // inserted; otherwise the existing row is overwritten.
                    int budgetId = GetBudgetId(periodId, line.GetAccount().AccountId);
                    if (budgetId == -1)
                    {
                        PostNewBudget(line, periodDate, periodId, authenticatedUserId);
                    }
                    else
                    {
                        UpdateBudget(line, periodDate, budgetId);
                    }
                    CreateUpdateEtblBudgetExtention(line, periodDate, periodId, year);
                }
            }
            // Clears IsActiveBudget on all budget years sharing this SdbipGoalsId, this one
            // included; this year is set back to true just below.
            Core.Database.Run("UPDATE " + year.TableName + @"
SET IsActiveBudget = 0
WHERE SdbipGoalsId = @GoalsId", new Dictionary<string, object>
            {
                { "@GoalsId", year.SdbipGoalsId }
            });
            year.IsActiveBudget = true;
            year.Save(false);
        }

        /// <summary>
        /// Returns SumTotalVirement of the first extension record matching the budget type and
        /// idBudgets, or 0 when there is none.
        /// </summary>
        private decimal GetTotalVirement(long budgetTypeId, int idBudgets)
        {
            var query = new EtblBudgetsExtention(Core);
            var param = new Dictionary<string, object> { { "BudgetTypeId", budgetTypeId }, { "IdBudgets", idBudgets } };
            var result = query.GetList<EtblBudgetsExtention>(param);
            return result.FirstOrDefault()?.SumTotalVirement ?? 0m;
        }

        /// <summary>
        /// This method returns the id from the _etblBudgets table and returns -1 if the record doesn't exist
        /// </summary>
        /// <param name="periodId"></param>
        /// <param name="accountId"></param>
        /// <returns></returns>
        private int GetBudgetId(int periodId, int accountId)
        {
            var budgetIdTable = Core.Database.FillTable(
                "select idBudgets from _etblBudgets where iBudgetPeriodID = @periodId and iBudgetAccountID = @accountId",
                new Dictionary<string, object> {
                    { "@periodId", periodId },
                    { "@accountId", accountId }
                }
            );

            // Only the first row is used if several exist for the same period and account.
            if (budgetIdTable.Rows.Count > 0)
            {
                return budgetIdTable.Rows[0].FieldOrDefault<int>("idBudgets");
            }
            return -1;
        }

        /// <summary>
        /// Follows the account extension to its Sdbip, then to the goals for yearId and the budget
        /// year of budgetTypeId, and reads ID from the first row. Because every join is LEFT from
        /// the account extension, -1 comes back only when the account extension id matches nothing.
        /// The budget header join can add rows, but only the first is read.
        /// </summary>
        public long GetBudgetYearId(
            long accountExtensionid,
            long budgetTypeId,
            int yearId)
        {
            var budgetYearIdCommand = $@"SELECT y.ID FROM {new AccountExtension(Core).TableName} ae
LEFT JOIN {new Sdbip(Core).TableName} s ON ae.SdbipId = s.ID
LEFT JOIN {new BudgetHeader(Core).TableName} bh ON bh.SdbipId = s.ID
LEFT JOIN {new SdbipGoals(Core).TableName} goals ON goals.SdbipId = s.ID AND goals.YearId = @YearId
LEFT JOIN {new BudgetYear(Core).TableName} y ON y.SdbipGoalsId = goals.ID AND y.BudgetTypeId = @BudgetTypeId
WHERE ae.ID = @AccountExtensionId";

            var budgetIdTable = Core.Database.FillTable(
                budgetYearIdCommand,
                new Dictionary<string, object> {
                    { "@AccountExtensionId", accountExtensionid},
                    { "@BudgetTypeId", budgetTypeId },
                    { "@YearId", yearId },
                }
            );

            if (budgetIdTable.Rows.Count > 0)
            {
                return budgetIdTable.Rows[0].FieldOrDefault<long>("ID");
            }
            return -1;
        }

        public void CreateUpdateEtblBudgetExtention(BudgetLine line, DateTime period, int periodId, BudgetYear year)
        {
            var account = line.GetAccount();
            //Double check Budget Id
            int idBudgets = Core.Database.RunScalar<int>("SELECT idBudgets FROM _etblBudgets WHERE\r\n" +
                "iBudgetAccountID = @iBudgetAccountID\r\n" +
                "AND iBudgetPeriodID = @iBudgetPeriodID",
                new Dictionary<string, object>
            {
                { "@iBudgetAccountID", account.AccountId },
                { "@iBudgetPeriodID", periodId }
            });

            var qcmd = new EtblBudgetsExtention(Core);
            var param = new Dictionary<string, object>
            {
                { "BudgetTypeId", year.BudgetTypeId },
                { "IdBudgets", idBudgets }
            };
            var result = qcmd.GetList<EtblBudgetsExtention>(param);
            var entity = result.FirstOrDefault();

            // A new extension record starts with zero virement; an existing one keeps its
            // SumTotalVirement, and only BudgetAmount changes.
            if (entity == null)
            {
                entity = new EtblBudgetsExtention(Core)
                {
                    BudgetTypeId = year.BudgetTypeId,
                    IdBudgets = idBudgets,
                    SumTotalVirement = 0
                };
            }
            // BudgetAmount holds the bare month figure, while fBudget in _etblBudgets holds month
            // plus virement. With 1000 for the month and 200 virement, fBudget is 1200 and
            // BudgetAmount is 1000.
            entity.BudgetAmount = GetBudgetMonthFromLine(line, period);
            entity.Save(false);
        }

        private void PostNewBudget(BudgetLine line, DateTime period, int periodId, long authenticatedUserId)
        {
            var account = line.GetAccount();
            long accountId = account.AccountId;
            int etblPeriodId = periodId;
            long accountTypeId = account.AccountType;
            decimal budgetAmount = GetBudgetMonthFromLine(line, period);

            // The budget type comes from the line's own budget year, and a null scalar becomes 0
            // through ??. That type and the current budget id select the virement added to the
            // month's amount.
            InsertBudgetIntoEvolution(accountId, etblPeriodId, accountTypeId,
                budgetAmount + GetTotalVirement(Convert.ToInt32(Core.Database.RunScalar("SELECT BudgetTypeId FROM " + new BudgetYear(Core).TableName + " WHERE ID = @YearId", new Dictionary<string, object> {
                    { "@YearId", line.BudgetYearId }
                }) ?? 0), GetBudgetId(periodId, account.AccountId)), authenticatedUserId);
        }

        /// <summary>
        /// Inserts one _etblBudgets row. Project and branch ids are 0, and forecast plus every
        /// foreign and currency column are 0. The given user is both the creating and the modifying
        /// agent.
        /// </summary>
        public void InsertBudgetIntoEvolution(long accountId, int periodId, long accountTypeId, decimal budget, long authenticatedUserId)
        {
            var parameters = new Dictionary<string, object> {
                    { "@iBudgetAccountID", accountId },
                    { "@iBudgetPeriodID", periodId },
                    { "@iBudgetAccountType", accountTypeId },
                    { "@fBudget", budget },
                    { "@dBudgetDTStamp", DateTime.Now },
                    { "@_etblBudgets_dCreatedDate", DateTime.Now },
                    { "@_etblBudgets_dModifiedDate", DateTime.Now },
                    { "@_etblBudgets_iCreatedAgentID", authenticatedUserId },
                    { "@_etblBudgets_iModifiedAgentID", authenticatedUserId }
                };

            #region Insert Command
            Core.Database.Run(@"INSERT INTO [dbo].[_etblBudgets]
		   ([iBudgetAccountID]
		   ,[iBudgetProjectID]
		   ,[iBudgetPeriodID]
		   ,[iBudgetTxBranchID]
		   ,[iBudgetAccountType]
		   ,[fBudget]
		   --,[fUnprocessedPOValue]
		   ,[dBudgetDTStamp]
		   --,[_etblBudgets_iBranchID]
		   ,[_etblBudgets_dCreatedDate]
		   ,[_etblBudgets_dModifiedDate]
		   --,[_etblBudgets_iCreatedBranchID]
		   --,[_etblBudgets_iModifiedBranchID]
		   ,[_etblBudgets_iCreatedAgentID]
		   ,[_etblBudgets_iModifiedAgentID]
		   --,[_etblBudgets_iChangeSetID]
		   ,[fForecast]

		   -- SAGE 10 columns
		  ,[fBudgetForeign]				-- Version 10
          ,[fUnprocessedPOValueForeign]		-- Version 10
          ,[fForecastForeign]				-- Version 10
          ,[fBudgetCurrency]				-- Version 10
          ,[fUnprocessedPOValueCurrency]	-- Version 10
          ,[fForecastCurrency])				-- Version 10
		   -- SAGE 10 columns

		   --,[_etblBudgets_Checksum])
	 VALUES
		   (@iBudgetAccountID
		   ,0
		   ,@iBudgetPeriodID
		   ,0
		   ,@iBudgetAccountType
		   ,@fBudget
		   --,<fUnprocessedPOValue, float,>
		   ,@dBudgetDTStamp
		   --,<_etblBudgets_iBranchID, int,>
		   ,@_etblBudgets_dCreatedDate
		   ,@_etblBudgets_dModifiedDate
		   --,<_etblBudgets_iCreatedBranchID, int,>
		   --,<_etblBudgets_iModifiedBranchID, int,>
		   ,@_etblBudgets_iCreatedAgentID
		   ,@_etblBudgets_iModifiedAgentID
		   --,<_etblBudgets_iChangeSetID, int,>
		   ,0
		   ,0
		   ,0
		   ,0
		   ,0
		   ,0
		   ,0)
		   --,<_etblBudgets_Checksum, binary(20),>)", parameters);
            #endregion
        }

        private void UpdateBudget(BudgetLine line, DateTime period, int budgetId)
        {
            // fBudget is recomputed as the month's amount plus the total virement for the line's
            // budget type and this budgetId. Project, branch, unprocessed PO value and forecast
            // are reset to 0.
            var parameters = new Dictionary<string, object> {
                    { "@budget",  GetBudgetMonthFromLine(line, period) + GetTotalVirement(Convert.ToInt32(Core.Database.RunScalar("SELECT BudgetTypeId FROM " + new BudgetYear(Core).TableName + " WHERE ID = @YearId", new Dictionary<string, object> {
                    { "@YearId", line.BudgetYearId }
                        }) ?? 0), budgetId)},
                    { "@modifiedDate", DateTime.Now },
                    { "@modifiedAgentID", 0 },
                    { "@budgetId", budgetId },
                };
            Core.Database.Run(@"UPDATE [dbo].[_etblBudgets]
	  SET [iBudgetProjectID] = 0
	  ,[iBudgetTxBranchID] = 0
	  ,[fBudget] = @budget
	  ,[fUnprocessedPOValue] = 0
	  ,[_etblBudgets_dModifiedDate] = @modifiedDate
	  ,[_etblBudgets_iModifiedAgentID] = @modifiedAgentID
	  ,[fForecast] = 0
 WHERE idBudgets = @budgetId", parameters);
        }

        /// <summary>
        /// Maps the period date's calendar month to the line's matching monthly amount. A period
        /// dated in month 3 takes MarAmount, wherever the budget year starts.
        /// </summary>
        private decimal GetBudgetMonthFromLine(BudgetLine line, DateTime period)
        {
            switch (period.Month)
            {
                case 1:
                    return line.JanAmount;
                case 2:
                    return line.FebAmount;
                case 3:
                    return line.MarAmount;
                case 4:
                    return line.AprAmount;
                case 5:
                    return line.MayAmount;
                case 6:
                    return line.JunAmount;
                case 7:
                    return line.JulAmount;
                case 8:
                    return line.AugAmount;
                case 9:
                    return line.SepAmount;
                case 10:
                    return line.OctAmount;
                case 11:
                    return line.NovAmount;
                case 12:
                    return line.DecAmount;
            }
            return 0;
        }

        /// <summary>
        /// Returns the period dates for the given start year date
        /// </summary>
        /// <param name="yearStart"></param>
        /// <returns></returns>
        public DataTable GetBudgetPeriods(DateTime yearStart)
        {
            // Uses the period year whose dYearStartDate equals yearStart exactly; if none matches,
            // the table is empty.
            return Core.Database.FillTable("select idPeriod, dPeriodDate from _etblPeriod where iYearID = (select idYear from _etblPeriodYear where dYearStartDate = @startDate)",
                new Dictionary<string, object>
                {
                    { "@startDate", yearStart }
                });
        }

        /// <summary>
        /// Orders all budget types by SequenseNumber and returns the one after type. With numbers
        /// 0, 1, 2 and type at 1, it returns the type at 2. If type is last, or no type in the list
        /// has its ID, a ValidationException is thrown.
        /// </summary>
        public BudgetType GetNextSequentialBudgetType(BudgetType type)
        {
            var budgetTypes = new BudgetType(Core).GetList<BudgetType>().OrderBy(b => b.SequenseNumber).ToArray();

            for (int i = 0; i < budgetTypes.Length; i++)
            {
                if (budgetTypes[i].ID == type.ID)
                {
                    if (i + 1 < budgetTypes.Length)
                    {
                        return budgetTypes[i + 1];
                    }
                    else
                    {
                        throw new ValidationException("There is no new budget type available. The last budget type is already created.");
                    }
                }
            }

            throw new ValidationException("No budget type found.");
        }

        public BudgetType GetPrequentialBudgetType(BudgetType type)
        {
            // Types numbered below 1 have no predecessor. The list below also leaves them out, so
            // the lowest type numbered 1 or more gets null as first in the list.
            if (type.SequenseNumber < 1)
            {
                return null;
            }

            var budgetTypes = new BudgetType(Core).GetList<BudgetType>().Where(b => b.SequenseNumber > 0).OrderBy(b => b.SequenseNumber).ToArray();

            for (int i = 0; i < budgetTypes.Length; i++)
            {
                if (budgetTypes[i].ID == type.ID)
                {
                    if (i > 0)
                    {
                        return budgetTypes[i - 1];
                    }
                    return null;
                }
            }

            throw new ValidationException("No budget type found.");
        }

        /// <summary>
        /// Looks up the budget year of the preceding type for the same goals and budget header. A
        /// type with no predecessor passes at once.
        /// </summary>
        public bool IsPreviousBudgetTypeApproved(BudgetYear year)
        {
            var type = GetPrequentialBudgetType(year.BudgetType);
            if (type == null)
            {
                return true;
            }

            var status = Core.Database.RunScalar<long>(@"IF EXISTS (
						SELECT COALESCE(WorkflowStatus, 1) FROM " + year.TableName + @"
							WHERE SdbipGoalsId = @goalsId AND BudgetTypeId = @budgetTypeId AND BudgetHeaderId = @budgetHeaderId
					)
					BEGIN
					SELECT COALESCE(WorkflowStatus, 1) FROM " + year.TableName + @"
						WHERE SdbipGoalsId = @goalsId AND BudgetTypeId = @budgetTypeId AND BudgetHeaderId = @budgetHeaderId
					END
					ELSE
					BEGIN
						SELECT 0
					END",
                new Dictionary<string, object>
                {
                    { "@goalsId", year.SdbipGoalsId },
                    { "@budgetTypeId", type.ID },
                    { "@budgetHeaderId", year.BudgetHeaderId }
                });

            // The query yields 0 when no such year exists, otherwise its WorkflowStatus with null
            // read as 1; both 0 and Approved count as approved.
            return status == 0 || (WorkflowStatus)status == WorkflowStatus.Approved;
        }
    }
}
