/*
 * Holds one budget line: the monthly amounts of an account extension within a budget year, its
 * detail lines and a set of monthly totals. LoadTotalAmounts builds each month's total from the
 * month's own amount plus the virements the database holds for the same account and budget year.
 * ResetBudgetAmounts then copies those totals back over the monthly amounts. Detail lines come
 * from LoadUnderlyingBudgetLines or are assigned in a batch by BudgetYear.LoadBudgetLines.
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using System.Collections.Generic;

namespace BudgetModule.BLL.Models.Budgeting
{
    [Audit]
    public class BudgetLine : DataAwareObject
    {
        /// <summary>
        /// Each member has an explicit number from 1 to 6, so reordering or inserting members does
        /// not change the value an existing member stands for.
        /// </summary>
        public enum Amountmatch
        {
            AmountMatches = 1,
            MonthAndYearMatch = 2,
            MonthAndYearMatchNoDetail = 3,
            MonthAndDetailMatch = 4,
            YearAndDetailMatch = 5,
            NothingMatches = 6
        }
        /// <summary>
        /// Without an argument the instance takes its core from
        /// ModelCoreProviderHelper.CoreFetcher(); the second constructor binds it to a given core.
        /// </summary>
        public BudgetLine() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public BudgetLine(LordenixCore core) : base(core) { }

        public long BudgetYearId { get; set; }

        /// <summary>
        /// Stays unset until LoadUnderlyingBudgetLines runs or a caller assigns it, as
        /// BudgetYear.LoadBudgetLines does for all of its lines from one fetch.
        /// </summary>
        [IgnoreProperty]
        public IEnumerable<BudgetLineUnderlyingDetailLine> BudgetLineUnderlyingDetailLines { get; set; }

        public long AccountExtensionId { get; set; }

        /// <summary>
        /// Queries the account extension by AccountExtensionId on every call and caches nothing, so
        /// callers that need it more than once should keep the result.
        /// </summary>
        public AccountExtension GetAccount()
        {
            return new AccountExtension(LinkedLordenixCore).LoadById<AccountExtension>(AccountExtensionId);
        }

        public Amountmatch AmountMatch { get; set; }
        public decimal FullYearAmount { get; set; }
        public decimal JanAmount { get; set; }
        public decimal FebAmount { get; set; }
        public decimal MarAmount { get; set; }
        public decimal AprAmount { get; set; }
        public decimal MayAmount { get; set; }
        public decimal JunAmount { get; set; }
        public decimal JulAmount { get; set; }
        public decimal AugAmount { get; set; }
        public decimal SepAmount { get; set; }
        public decimal OctAmount { get; set; }
        public decimal NovAmount { get; set; }
        public decimal DecAmount { get; set; }

        /// <summary>
        /// The Total* properties are written by LoadTotalAmounts and read by ResetBudgetAmounts;
        /// until LoadTotalAmounts runs they stay zero.
        /// </summary>
        [IgnoreProperty]
        public decimal TotalJanAmount { get; set; }
        [IgnoreProperty]
        public decimal TotalFebAmount { get; set; }
        [IgnoreProperty]
        public decimal TotalMarAmount { get; set; }
        [IgnoreProperty]
        public decimal TotalAprAmount { get; set; }
        [IgnoreProperty]
        public decimal TotalMayAmount { get; set; }
        [IgnoreProperty]
        public decimal TotalJunAmount { get; set; }
        [IgnoreProperty]
        public decimal TotalJulAmount { get; set; }
        [IgnoreProperty]
        public decimal TotalAugAmount { get; set; }
        [IgnoreProperty]
        public decimal TotalSepAmount { get; set; }
        [IgnoreProperty]
        public decimal TotalOctAmount { get; set; }
        [IgnoreProperty]
        public decimal TotalNovAmount { get; set; }
        [IgnoreProperty]
        public decimal TotalDecAmount { get; set; }

        /// <summary>
        /// Replaces any assigned set with the detail lines whose BudgetLineId equals this line's
        /// ID.
        /// </summary>
        public void LoadUnderlyingBudgetLines()
        {
            BudgetLineUnderlyingDetailLines = new BudgetLineUnderlyingDetailLine(core).GetList<BudgetLineUnderlyingDetailLine>(new Dictionary<string, object>()
            {
                {"BudgetLineId", ID }
            });
        }

        /// <summary>
        /// Sets the inherited internal identifier to zero; every other property keeps its value.
        /// </summary>
        public void ResetId()
        {
            internalID = 0;
        }

        /// <summary>
        /// Each total starts from the month's own amount, so repeated calls begin from the same
        /// base instead of adding to the previous totals.
        /// </summary>
        public void LoadTotalAmounts()
        {
            TotalJanAmount = JanAmount;
            TotalFebAmount = FebAmount;
            TotalMarAmount = MarAmount;
            TotalAprAmount = AprAmount;
            TotalMayAmount = MayAmount;
            TotalJunAmount = JunAmount;
            TotalJulAmount = JulAmount;
            TotalAugAmount = AugAmount;
            TotalSepAmount = SepAmount;
            TotalOctAmount = OctAmount;
            TotalNovAmount = NovAmount;
            TotalDecAmount = DecAmount;

            // Goes from each budget row to its account extension and, through period, goals and
            // budget year, to the extension row of the matching budget type. It returns the
            // period's month number with its virement sum, limited to this line's account
            // extension and budget year.
            string sql = @"select MONTH(p.dPeriodDate) as month, be.SumTotalVirement from _etblBudgets b 
		LEFT JOIN _as_DORDERA_AccountExtension a on b.iBudgetAccountID = a.AccountId
		LEFT JOIN _etblPeriod p on b.iBudgetPeriodID = p.idPeriod
		LEFT JOIN _as_DORDERA_SdbipGoals sg on p.iYearID = sg.YearId
		LEFT JOIN _as_DORDERA_BudgetYear bgy on bgy.SdbipGoalsId = sg.ID
		LEFT JOiN _as_DORDERA_EtblBudgetsExtention be on b.idBudgets = be.IdBudgets AND be.BudgetTypeId = bgy.BudgetTypeId
		where a.ID = @AccountId AND bgy.ID = @YearID";
            var budgetLineTables = LinkedLordenixCore.Database.FillTable(sql, new Dictionary<string, object>()
            {
                {"@AccountId", AccountExtensionId },
                { "@YearID", BudgetYearId},
            });

            // Each row adds its virement to the month named by its month number. For example,
            // JanAmount 1000 with January rows of 50 and -20 gives TotalJanAmount 1030. A month
            // outside 1 to 12 hits the default branch and is dropped.
            foreach (System.Data.DataRow budgetLineRow in budgetLineTables.Rows)
            {
                switch (System.Convert.ToInt32(budgetLineRow["month"] ?? 0))
                {
                    case 1: TotalJanAmount += System.Convert.ToDecimal(budgetLineRow.FieldOrDefault<decimal>("SumTotalVirement")); break;
                    case 2: TotalFebAmount += System.Convert.ToDecimal(budgetLineRow.FieldOrDefault<decimal>("SumTotalVirement")); break;
                    case 3: TotalMarAmount += System.Convert.ToDecimal(budgetLineRow.FieldOrDefault<decimal>("SumTotalVirement")); break;
                    case 4: TotalAprAmount += System.Convert.ToDecimal(budgetLineRow.FieldOrDefault<decimal>("SumTotalVirement")); break;
                    case 5: TotalMayAmount += System.Convert.ToDecimal(budgetLineRow.FieldOrDefault<decimal>("SumTotalVirement")); break;
                    case 6: TotalJunAmount += System.Convert.ToDecimal(budgetLineRow.FieldOrDefault<decimal>("SumTotalVirement")); break;
                    case 7: TotalJulAmount += System.Convert.ToDecimal(budgetLineRow.FieldOrDefault<decimal>("SumTotalVirement")); break;
                    case 8: TotalAugAmount += System.Convert.ToDecimal(budgetLineRow.FieldOrDefault<decimal>("SumTotalVirement")); break;
                    case 9: TotalSepAmount += System.Convert.ToDecimal(budgetLineRow.FieldOrDefault<decimal>("SumTotalVirement")); break;
                    case 10: TotalOctAmount += System.Convert.ToDecimal(budgetLineRow.FieldOrDefault<decimal>("SumTotalVirement")); break;
                    case 11: TotalNovAmount += System.Convert.ToDecimal(budgetLineRow.FieldOrDefault<decimal>("SumTotalVirement")); break;
                    case 12: TotalDecAmount += System.Convert.ToDecimal(budgetLineRow.FieldOrDefault<decimal>("SumTotalVirement")); break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Overwrites each monthly amount with its total, so the virements become part of the base.
        /// Calling LoadTotalAmounts again afterwards adds the same virements once more: with the
        /// rows above, 1030 becomes 1060.
        /// </summary>
        public void ResetBudgetAmounts()
        {
            JanAmount = TotalJanAmount;
            FebAmount = TotalFebAmount;
            MarAmount = TotalMarAmount;
            AprAmount = TotalAprAmount;
            MayAmount = TotalMayAmount;
            JunAmount = TotalJunAmount;
            JulAmount = TotalJulAmount;
            AugAmount = TotalAugAmount;
            SepAmount = TotalSepAmount;
            OctAmount = TotalOctAmount;
            NovAmount = TotalNovAmount;
            DecAmount = TotalDecAmount;
        }
    }
}
