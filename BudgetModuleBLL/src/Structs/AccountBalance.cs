/*
 * Holds credit and debit totals for one account in one period; the two-argument constructor starts
 * both at zero. Being a struct, it is copied on assignment, so changing a copy leaves the original
 * unchanged.
 */
namespace BudgetModule.BLL.Structs
{
    public struct AccountBalance
    {
        public AccountBalance(long accountId, long periodId, decimal credit, decimal debit)
        {
            AccountId = accountId;
            PeriodId = periodId;
            Credit = credit;
            Debit = debit;
        }

        public AccountBalance(long accountId, long periodId)
        {
            AccountId = accountId;
            PeriodId = periodId;
            Credit = 0;
            Debit = 0;
        }

        public long AccountId { get; set; }
        public long PeriodId { get; set; }
        public decimal Credit { get; set; }
        public decimal Debit { get; set; }
    }
}
