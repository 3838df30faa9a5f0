/*
 * Carries an allocated amount for a budget header, year and budget type, built either from values
 * or from a DataRow.
 */
using System.Data;
using Lordenix.Helpers.Extentions;

namespace BudgetModule.BLL.Structs
{
    public struct BudgetAllocation
    {
        /// <summary>
        /// BudgetHeaderId and Allocation have private setters, so they are set only through a
        /// constructor, while YearId and BudgetType stay writable.
        /// </summary>
        public long BudgetHeaderId { get; private set; }
        public int YearId { get; set; }
        public string BudgetType { get; set; }

        public double Allocation { get; private set; }

        /// <param name="budgetHeaderId">budgetId</param>
        /// <param name="yearId">yearId</param>
        /// <param name="budgetType">budgetType</param>
        /// <param name="allocatedAmount">allocated amount</param>
        public BudgetAllocation(long budgetHeaderId, int yearId, string budgetType, double allocatedAmount)
        {
            BudgetHeaderId = budgetHeaderId;
            Allocation = allocatedAmount;
            BudgetType = budgetType;
            YearId = yearId;
        }

        /// <summary>
        /// Reads columns named exactly like the properties through FieldOrDefault, so renaming a
        /// property changes which column it reads.
        /// </summary>
        public BudgetAllocation(DataRow row)
        {
            BudgetHeaderId = row.FieldOrDefault<long>(nameof(BudgetHeaderId));
            Allocation = row.FieldOrDefault<double>(nameof(Allocation));
            BudgetType = row.FieldOrDefault<string>(nameof(BudgetType));
            YearId = row.FieldOrDefault<int>(nameof(YearId));
        }
    }
}
