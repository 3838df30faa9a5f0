/*
 * Checks virement lines, each moving an amount from one account and period to another, against
 * module settings and ledger data. A failed rule is recorded as text in the line's
 * ValidationMessages rather than thrown. ValidateVirementLine clears the messages, then runs the
 * department, MSC and project-type checks only when settings forbid crossing them, and always runs
 * the percentage and monthly budget checks. Settings load once in the constructor and are shared
 * by every check. Passing the whole set of lines lets the percentage check count unsaved amounts
 * of sibling lines.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Lordenix;
using Lordenix.Data.Databases;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Models.Budgeting;
using static Lordenix.Helpers.Extentions.DataRowExtensions;
using static Lordenix.Helpers.Extentions.DataAwareExtensions;

namespace BudgetModule.BLL.Helpers
{
    public class VirementValidationHelper
    {
        /// <summary>
        /// Loaded once in the constructor; every check reads its flags and limits from this
        /// instance.
        /// </summary>
        private readonly Settings _settings;

        /// <summary>
        /// Settings are read at construction, before any line is checked.
        /// </summary>
        public VirementValidationHelper(LordenixCore core)
        {
            Core = core;
            _settings = new Settings();
            _settings.Load();
        }

        public LordenixCore Core { get; }

        /// <summary>
        /// Each line is checked against the full set so the percentage check sees every amount in
        /// it; the sequence is enumerated again inside each check, so a lazy sequence is re-run
        /// every time.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void ValidateVirementLines(IEnumerable<VirementLine> lines)
        {
            foreach (var line in lines)
            {
                ValidateVirementLine(line, lines);
            }
        }

        public void ValidateVirementLine(VirementLine line, IEnumerable<VirementLine> lines = null)
        {
            // Replacing the list drops messages from an earlier run, so validating again does not
            // pile up duplicates.
            line.ValidationMessages = new List<string>();
            // Each of these three checks runs only when its setting forbids virements across that
            // boundary.
            if (!_settings.VirementAllowBetweenDepartment)
            {
                ValidateSameDepartment(line);
            }

            if (!_settings.VirementAllowBetweenMsc)
            {
                ValidateSameMsc(line);
            }

            if (!_settings.VirementAllowBetweenProjectType)
            {
                ValidateProjectType(line);
            }

            // The loaded AccountId is passed on as the ledger account key for the actual and
            // commitment queries, while FromAccountId keys the extension tables.
            var fromAccount = new AccountExtension(Core).LoadById(line.FromAccountId);
            var batch = new VirementBatch().LoadById(line.VirementBatchId);

            // Both of these checks run whatever the settings, and each adds its own messages to
            // the same list.
            ValidateMaximumAccountPercentage(line, batch, lines);
            ValidateMonthlyBudget(line, batch, fromAccount.AccountId);
        }

        public virtual void ValidateSameDepartment(VirementLine line)
        {
            // Compares the responsible department of the SDBIP row linked to each account. The
            // query yields 1 only when both are equal, so a missing department on either side also
            // yields 0 and adds the message.
            if (Core.Database.RunScalar<int>(
                    @"IF (( SELECT ResponsibleDepartmentId FROM _as_DORDERA_Sdbip WHERE ID = (
		SELECT SdbipId FROM _as_DORDERA_AccountExtension WHERE ID = @FromAccountId
	)) = ( SELECT ResponsibleDepartmentId FROM _as_DORDERA_Sdbip WHERE ID = (
		SELECT SdbipId FROM _as_DORDERA_AccountExtension WHERE ID = @ToAccountId
	))
)
	SELECT 1
ELSE
	SELECT 0",
                    new Dictionary<string, object>
                    {
                        {
                            "@FromAccountId",
                            line.FromAccountId
                        },
                        {
                            "@ToAccountId",
                            line.ToAccountId
                        }
                    }
                ) == 0
            )
            {
                line.ValidationMessages.Add(@"Virements are not allowed between different departments");
            }
        }

        public virtual void ValidateSameMsc(VirementLine line)
        {
            int segmentTypeNumber;
            // The segment slot number is looked up under EvolutionSegments first and, on any
            // exception, under MSC; if that lookup also throws, the exception leaves this method.
            try
            {
                segmentTypeNumber = new SegmentHelper(Core).FindSegmentNumber("EvolutionSegments");
            }
            catch
            {
                // If we can't find it like this, we try the MSC model
                segmentTypeNumber = new SegmentHelper(Core).FindSegmentNumber("MSC");
            }

            // The slot number picks the column, so slot 3 compares SegmentModel3Id of both
            // accounts; as in the department check, a null on either side counts as different.
            string sql = $@"IF (( 
		SELECT SegmentModel{segmentTypeNumber}Id FROM _as_DORDERA_AccountExtension WHERE ID = @FromAccountId
	) = (
		SELECT SegmentModel{segmentTypeNumber}Id FROM _as_DORDERA_AccountExtension WHERE ID = @ToAccountId
	)
)
	SELECT 1
ELSE
	SELECT 0";

            if (Core.Database.RunScalar<int>(
                    sql,
                    new Dictionary<string, object>
                    {
                        {
                            "@FromAccountId",
                            line.FromAccountId
                        },
                        {
                            "@ToAccountId",
                            line.ToAccountId
                        }
                    }
                ) == 0
            )
            {
                line.ValidationMessages.Add("Virements are not allowed between accounts with different MSC segments");
            }
        }

        public virtual void ValidateProjectType(VirementLine line)
        {
            // Loads each account's segment in the Project slot, so the two SCOAAccount codes can
            // be compared.
            int segmentTypeNumber = new SegmentHelper(Core).FindSegmentNumber("Project");
            var fromModel = new SegmentHelper(Core).GetSegmentFromAccount(segmentTypeNumber,
                new AccountExtension(Core).LoadById(line.FromAccountId)
            );

            var toModel =
                new SegmentHelper(Core).GetSegmentFromAccount(segmentTypeNumber, new AccountExtension(Core).LoadById(line.ToAccountId)
            );
            // Only the text before the first colon is compared: "A:1" and "A:2" pass, "A:1" and
            // "B:1" fail, and a code without a colon is compared whole.
            if (fromModel.SCOAAccount.Split(':')[0] != toModel.SCOAAccount.Split(':')[0])
            {
                line.ValidationMessages.Add(@"Virements are not allowed between accounts with a different project type");
            }
        }

        private static string MultiLineQuery =>
            $@"SELECT AE.ID
	, AE.Name
	, COALESCE(TotalBudget,0) AS TotalBudget
	-- Beware that this is not the total but only total minus the new lines
	, COALESCE(TotalVirement,0) AS TotalVirement
FROM {
                    new AccountExtension().TableName
                } AE 
	 LEFT JOIN (
		SELECT BL.AccountExtensionId
			,COALESCE(Sum( CASE
			WHEN BUY.YearId = @AccountingYear AND BUY.BudgetTypeId = @BudgetType
			THEN BL.FullYearAmount
			ELSE 0
			END), 0) AS TotalBudget
		FROM {new BudgetLine().TableName} BL
		LEFT JOIN {new BudgetYear().TableName} BUY ON BUY.ID = BL.BudgetYearId
		GROUP BY BL.AccountExtensionId
	 ) BudgetTable ON AE.ID = BudgetTable.AccountExtensionId
	 -- The virements are summed apart from the budget lines, so neither total is multiplied by the other's rows
	 LEFT JOIN (
		SELECT VL.FromAccountId
			, COALESCE(Sum(CASE
			WHEN VB.FilterYearId = @AccountingYear AND VB.BudgetTypeId = @BudgetType
			-- Sum all of the virement amounts and replace the stored amount with the new amount in case of the current line
			THEN CASE WHEN VL.ID IN (@Lines) THEN 0 ELSE VL.Amount END
			ELSE 0
			END), 0) AS TotalVirement
		FROM {
                    new VirementLine().TableName
                } VL
		LEFT JOIN {
                    new VirementBatch().TableName
                } VB ON VB.ID = VL.VirementBatchId
		GROUP BY VL.FromAccountId
	 ) VirementTable ON AE.ID = VirementTable.FromAccountId
WHERE AE.ID = @ID";

        /// <summary>
        /// Fails when the account's outgoing virements exceed VirementMaximumPercentageGL percent
        /// of its full-year budget for the batch's year and budget type.
        /// </summary>
        public virtual void ValidateMaximumAccountPercentage(VirementLine line, VirementBatch batch,
            IEnumerable<VirementLine> lines = null)
        {
            IDatabaseObject db = Core.Database;
            string multiLineQuery = MultiLineQuery;

            // Without a line set only this line's ID is excluded from the stored sum, matching the
            // single amount that is added back below.
            DataTable dt = db
                .FillTable(multiLineQuery, new Dictionary<string, object>
                    {
                        {"ID", line.FromAccountId},
                        {"AccountingYear", batch.FilterYearId},
                        {"BudgetType", batch.BudgetTypeId},
                        {"Lines", lines?.Select(l => l.ID).ToArray() ?? new[] {line.ID}}
                    }
                );

            // Row 0 is read directly, so the from account must exist in the extension table; an
            // empty result throws here.
            var accountName = dt.Rows[0].FieldOrDefault<string>("Name");
            var totalBudget = dt.Rows[0].FieldOrDefault<double>("TotalBudget");
            // Add the amounts of the given lines from this account, else just this line amount
            var total = dt.Rows[0].FieldOrDefault<double>("TotalVirement")
                        + (double) (lines != null
                            ? lines.Where(l => l.FromAccountId == line.FromAccountId).Sum(l => l.Amount)
                            : line.Amount);
            // Example: a budget of 200000 with a limit of 10 allows 20000. Stored virements of
            // 15000 plus 6000 from the given lines make 21000, so the message is added. A budget
            // of 0 allows nothing above 0.
            if ((totalBudget / 100.0) * _settings.VirementMaximumPercentageGL < total)
            {
                line.ValidationMessages.Add($@"The total virement amount of {total} for account {accountName} is more than " +
                                            $@"the allowed {_settings.VirementMaximumPercentageGL}% of the total budget of {totalBudget}");
            }
        }

        /// <summary>
        /// ValidateVirementLine does not call this. It checks the whole year instead of one period:
        /// the full-year budget minus the year's actuals minus, optionally, the commitment must
        /// cover the amount.
        /// </summary>
        [Obsolete(
            "We used to give the option to do yearly validation, but is not viable with Sage integration because we would allow negative month amounts which is forbidden in Sage")]
        public virtual void ValidateYearlyBudget(VirementLine line, VirementBatch batch, int accountId)
        {
            // Takes the FullYearAmount of the from account's budget line for the batch's budget
            // type and year; when no line matches the result is null, which becomes 0 below.
            var budget = Core.Database.RunScalar(@"select FullYearAmount
from _as_DORDERA_BudgetLine BL
left join _as_DORDERA_BudgetYear BuY ON BL.BudgetYearId = BuY.ID
where AccountExtensionId = @AccountExtensionId
AND BuY.BudgetTypeId = @BudgetTypeId
AND BuY.YearId = @YearId",
                new Dictionary<string, object>
                {
                    {
                        "@AccountExtensionId",
                        line.FromAccountId
                    },
                    {
                        "@BudgetTypeId",
                        batch.BudgetTypeId
                    },
                    {
                        "@YearId",
                        batch.FilterYearId
                    }
                }
            );
            if (budget == null)
            {
                budget = 0;
            }

            var budgetDecimal = Convert.ToDecimal(budget);

            // Actuals are debit minus credit, summed over every period in the same year as
            // FromPeriod for the ledger account accountId.
            var actualAmount = Core.Database.RunScalar(@"SELECT SUM(fActualDebit - fActualCredit) as ActualAmount
FROM _etblAccBlnc AB
WHERE iAccBlncPeriodID IN (
  select idPeriod from _etblPeriod where iYearID = (
	 SELECT iYearID FROM _etblPeriod WHERE idPeriod = @PeriodId
	 )
  )
  AND iAccBlncAccountID = @AccountID
GROUP BY iAccBlncAccountID",
                new Dictionary<string, object>
                {
                    {
                        "@AccountID",
                        accountId
                    },
                    {
                        "@PeriodId",
                        line.FromPeriod
                    }
                }
            );
            var actualDecimal = Convert.ToDecimal(actualAmount ?? 0);

            // With VirementValidateBudgetWithCommitment off no query runs and the commitment is 0;
            // a null result also becomes 0.
            var commitment = !_settings.VirementValidateBudgetWithCommitment
                ? 0
                : Core.Database.RunScalar(@"SELECT
	   Commitment =  SUM(COALESCE((fQuantityLineTotExcl-fQtyProcessedLineTotExcl),0))
FROM _btblInvoiceLines
		 EFT JOIN (Select
						  AutoIndex
					   ,idPeriod = (Select idPeriod from _etblPeriod where idPeriod in (Select Min(idPeriod) from _etblPeriod where dPeriodDate >= Orderdate))
					   ,DocType
					   ,DocFlag
					   ,DocState
					   ,Orderdate
				   from Invnum
				  ) Invnum  ON iInvoiceID = AutoIndex
			 LEFT JOIN Accounts Acc on Acc.Accountlink =iLedgerAccountID
WHERE iModule =1
  AND DocType =5
  AND DocFlag = 1
  AND DocState  = 1
  AND Orderdate >= (Select DATEADD(month, DATEDIFF(month, 0, dperiodDate), 0) from _etblPeriod where idPeriod = (
	 select MIN(idPeriod) from _etblPeriod where iYearID = (
		SELECT iYearID FROM _etblPeriod WHERE idPeriod = @PeriodId
		)
	 )
	) 
  And Orderdate <= (Select dperiodDate  from _etblPeriod  where idPeriod = (
	 select MAX(idPeriod) from _etblPeriod where iYearID = (
	   SELECT iYearID FROM _etblPeriod WHERE idPeriod = @PeriodId
	   )
	) )
  AND AccountLink = @AccountID
GROUP BY Accountlink",
                    new Dictionary<string, object>
                    {
                        {
                            "@AccountID",
                            accountId
                        },
                        {
                            "@PeriodId",
                            line.FromPeriod
                        }
                    }
                ) ?? 0;
            var commitmentDecimal = Convert.ToDecimal(commitment);

            // Example: a budget of 50000, actuals of 30000 and a commitment of 5000 leave 15000,
            // so a virement of 16000 gets the message.
            if (budgetDecimal - actualDecimal - commitmentDecimal < line.Amount)
            {
                line.ValidationMessages.Add($@"Virement {
                        line.Reference
                    } " +
                                            $@"could not be processed because there was not enough budget available on account {
                                                    line.FromAccountName
                                                } " +
                                            $@"to transfer {line.Amount} for the selected budget year");
            }
        }

        /// <summary>
        /// Checks only the period the money leaves from: what remains of that month's budget, after
        /// other virements, actuals and optionally commitment, must cover this line's amount.
        /// </summary>
        public virtual void ValidateMonthlyBudget(VirementLine line, VirementBatch batch, int accountId)
        {
            // Make sure that we can just use the full date times
            line.LoadPeriods();


            // The calendar month of FromPeriod's period date picks the month column, so a period
            // dated in March reads MarAmount; the year comes from the batch's FilterYearId.
            var budget = Core.Database.RunScalar(@"DECLARE @Month INT = ( SELECT MONTH(dPeriodDate) FROM _etblPeriod WHERE idPeriod = @PeriodId )

select CASE
	WHEN @Month = 1 THEN JanAmount
	WHEN @Month = 2 THEN FebAmount
	WHEN @Month = 3 THEN MarAmount
	WHEN @Month = 4 THEN AprAmount
	WHEN @Month = 5 THEN MayAmount
	WHEN @Month = 6 THEN JunAmount
	WHEN @Month = 7 THEN JulAmount
	WHEN @Month = 8 THEN AugAmount
	WHEN @Month = 9 THEN SepAmount
	WHEN @Month = 10 THEN OctAmount
	WHEN @Month = 11 THEN NovAmount
	WHEN @Month = 12 THEN DecAmount
	END
from _as_DORDERA_BudgetLine BL
left join _as_DORDERA_BudgetYear BuY ON BL.BudgetYearId = BuY.ID
where AccountExtensionId = @AccountExtensionId
AND BuY.BudgetTypeId = @BudgetTypeId
AND BuY.YearId = @YearId",
                new Dictionary<string, object>
                {
                    {
                        "@AccountExtensionId",
                        line.FromAccountId
                    },
                    {
                        "@PeriodId",
                        line.FromPeriod
                    },
                    {
                        "@BudgetTypeId",
                        batch.BudgetTypeId
                    },
                    {
                        "@YearId",
                        batch.FilterYearId
                    }
                }
            );
            // Make 0 if no budget yet
            if (budget == null)
            {
                budget = 0;
            }

            var budgetDecimal = Convert.ToDecimal(budget);

            // Net movement in FromPeriod for the from account and the batch's budget type is
            // virements into it minus virements out of it; for example, 2000 in and 500 out give
            // 1500. This line's own stored row is left out by ID, since its amount is compared
            // separately below.
            var totalVirementThisPeriod = Convert.ToDecimal(Core.Database.RunScalar($@"SELECT ( -- Select the total amount of virements coming in
		SELECT COALESCE(SUM(Amount),0) FROM {
                    new VirementLine(Core).TableName
                } VL
		LEFT JOIN {
                    new VirementBatch(Core).TableName
                } VB ON VL.VirementBatchId = VB.ID
		WHERE ToPeriod = @PeriodId
		AND VB.BudgetTypeId = @BudgetType
		AND VL.ToAccountId = @AccountId
		AND VL.ID != @ID
	) - ( -- Subtract the total amount of virements coming out
		SELECT COALESCE(SUM(Amount),0) FROM {
                    new VirementLine(Core).TableName
                } VL
		LEFT JOIN {
                    new VirementBatch(Core).TableName
                } VB ON VL.VirementBatchId = VB.ID
		WHERE FromPeriod = @PeriodId
		AND VB.BudgetTypeId = @BudgetType
		AND VL.FromAccountId = @AccountId
		AND VL.ID != @ID
	)",
                new Dictionary<string, object>
                {
                    {
                        "PeriodId",
                        line.FromPeriod
                    },
                    {
                        "BudgetType",
                        batch.BudgetTypeId
                    },
                    {
                        "AccountId",
                        line.FromAccountId
                    },
                    {
                        "ID",
                        line.ID
                    }
                }
            ));


            // Actuals for this single period are debit minus credit for the ledger account
            // accountId; when there is no balance row the result is null, which becomes 0.
            var actualAmount = Core.Database.RunScalar(@"SELECT SUM(fActualDebit - fActualCredit) as ActualAmount
	FROM _etblAccBlnc AB
	WHERE iAccBlncPeriodID = @PeriodID
	AND iAccBlncAccountID = @AccountID
	GROUP BY iAccBlncPeriodID
		, iAccBlncAccountID",
                new Dictionary<string, object>
                {
                    {
                        "@AccountID",
                        accountId
                    },
                    {
                        "@PeriodId",
                        line.FromPeriod
                    }
                }
            );
            var actualDecimal = Convert.ToDecimal(actualAmount ?? 0);

            // Uses the same setting as the yearly check; when it is on, orders count only if dated
            // from the first day of the period's month up to the period date.
            var commitment = !_settings.VirementValidateBudgetWithCommitment
                ? 0
                : Core.Database.RunScalar(@"SELECT   
  Commitment =  SUM(COALESCE((fQuantityLineTotExcl-fQtyProcessedLineTotExcl),0))
FROM _btblInvoiceLines
 EFT JOIN (Select 
   AutoIndex
   ,idPeriod = (Select idPeriod from _etblPeriod where idPeriod in (Select Min(idPeriod) from _etblPeriod where dPeriodDate >= Orderdate))
   ,DocType
   ,DocFlag
   ,DocState
   ,Orderdate
   from Invnum
   ) Invnum  ON iInvoiceID = AutoIndex  
LEFT JOIN Accounts Acc on Acc.Accountlink =iLedgerAccountID 
WHERE iModule =1 
  AND DocType =5 
  AND DocFlag = 1
  AND DocState  = 1
  AND Orderdate >= (Select DATEADD(month, DATEDIFF(month, 0, dperiodDate), 0) from _etblPeriod where idPeriod =@PeriodID )
  And Orderdate <= (Select dperiodDate  from _etblPeriod  where idPeriod =@PeriodID )
  AND AccountLink = @AccountID
GROUP BY Accountlink",
                    new Dictionary<string, object>
                    {
                        {
                            "@AccountID",
                            accountId
                        },
                        {
                            "@PeriodId",
                            line.FromPeriod
                        }
                    }
                ) ?? 0;
            var commitmentDecimal = Convert.ToDecimal(commitment);


            // Example: a budget of 10000, a net movement of -1000, actuals of 6000 and a
            // commitment of 500 leave 2500 available, so an amount of 3000 adds the message, which
            // lists each of these figures.
            if (budgetDecimal + totalVirementThisPeriod - actualDecimal - commitmentDecimal < line.Amount)
            {
                line.ValidationMessages.Add(
                    $@"Virement {
                            line.Reference
                        } could " +
                    $@"not processed because there was not enough budget available on account {
                            line.FromAccountName
                        } " +
                    $@"to transfer {line.Amount} from period {
                            line.FromDate:MM/yyyy}. Currently there is a total budget of {
                            budgetDecimal
                        } with a virement movement of {totalVirementThisPeriod}, actual of {actualDecimal} and a commitment of {commitmentDecimal} so that " +
                    $@"at the moment there is {budgetDecimal + totalVirementThisPeriod - actualDecimal - commitmentDecimal} budget available for new virements.");
            }
        }
    }
}
