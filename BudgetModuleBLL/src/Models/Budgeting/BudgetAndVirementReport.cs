/*
 * Holds one row of a budget-against-actual report as plain settable properties: account and period
 * keys, actual and running actual, budget, variance, virement and adjusted amounts. No logic here
 * ties these figures together.
 */
using System;

namespace BudgetModule.BLL.Models.Budgeting
{
    internal class BudgetAndVirementReport
    {
        public long AccountID { get; set; }
        public string Master_sub_account { get; set; }

        public string MuniDemarcationCode { get; set; }
        public int FY { get; set; }
        public int PrintedFY { get; set; }
        public int MonthCode { get; set; }
        public DateTime TxDate { get; set; }
        public decimal Actual { get; set; }
        public decimal ActualRunning { get; set; }
        public decimal Budget { get; set; }
        public decimal Variance { get; set; }
        public decimal Virement { get; set; }
        public decimal BudgetForPeriod { get; set; }
        public decimal SageBudget { get; set; }

        public decimal AdjustedAmount { get; set; }
    }
}
