/*
 * Pairs a budget id with its budget type and year description.
 */
using System;

namespace BudgetModule.BLL.Structs
{
    public struct ApprovedBudgets
    {
        /// <summary>
        /// A null budgetType or yearDescription throws ArgumentNullException, though
        /// default(ApprovedBudgets) still holds nulls.
        /// </summary>
        public ApprovedBudgets(long id, string budgetType, string yearDescription) : this()
        {
            ID = id;
            BudgetType = budgetType ?? throw new ArgumentNullException(nameof(budgetType));
            YearDescription = yearDescription ?? throw new ArgumentNullException(nameof(yearDescription));
        }

        public long ID { get; set; }
        public string BudgetType { get; set; }
        public string YearDescription { get; set; }
    }
}
