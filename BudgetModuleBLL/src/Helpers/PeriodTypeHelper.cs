namespace BudgetModule.BLL.Helpers
{
    using Enums = BudgetModule.BLL.Enums.Enums;

    public static class PeriodTypeHelper
    {
        /// <summary>
        /// Gets the first month of a period that ends in the given month. EG: Quarterly, half year, full year.
        /// </summary>
        /// <param name="endMonth"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static int GetStartMonth(int endMonth, Enums.PeriodType type)
        {
            switch (type)
            {
                case Enums.PeriodType.Quarter:
                    // Steps back 2 months with wrap-around: end month 2 gives (12+1-2)%12+1 = 12,
                    // so December to February. Expects endMonth 1 to 12.
                    return ((12 + (endMonth - 1) - 2) % 12) + 1;

                case Enums.PeriodType.HalfYear:
                    // Steps back 5 months: end month 3 gives (12+2-5)%12+1 = 10, so October to
                    // March.
                    return ((12 + (endMonth - 1) - 5) % 12) + 1;

                case Enums.PeriodType.FullYear:
                    // Steps back 11 months, which always gives the month after endMonth: 6 gives
                    // 7, and 12 gives 1.
                    return ((12 + (endMonth - 1) - 11) % 12) + 1;

                default:
                    // Other period types start and end in the same month.
                    return endMonth;
            }
        }
    }
}
