using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using System;
using System.Collections.Generic;

namespace BudgetModule.BLL.Models.Budgeting
{
    /// <summary>
    /// Moves an amount from one account and period to another account and period within a
    /// virement batch.
    /// </summary>
    [Audit]
    public class VirementLine : DataAwareObject
    {
        public VirementLine() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public VirementLine(LordenixCore core) : base(core) { }

        public long VirementBatchId { get; set; }
        public string Reference { get; set; }
        public string Description { get; set; }
        public decimal Amount { get; set; }

        public long FromAccountId { get; set; }
        public int FromPeriod { get; set; }
        public DateTimeOffset FromDate { get; set; }

        public long ToAccountId { get; set; }
        public int ToPeriod { get; set; }
        public DateTimeOffset ToDate { get; set; }

        [IgnoreProperty]
        public string FromAccountName => new AccountExtension(core).LoadById(FromAccountId)?.Name ?? string.Empty;

        /// <summary>
        /// Filled by the virement validation; a line with any message is refused.
        /// </summary>
        [IgnoreProperty]
        public List<string> ValidationMessages { get; set; } = new List<string>();

        /// <summary>
        /// Sets FromPeriod and ToPeriod to the ledger periods of the months of FromDate and
        /// ToDate; a date without a period keeps the period already set.
        /// </summary>
        public void LoadPeriods()
        {
            FromPeriod = GetPeriodId(FromDate) ?? FromPeriod;
            ToPeriod = GetPeriodId(ToDate) ?? ToPeriod;
        }

        private int? GetPeriodId(DateTimeOffset date)
        {
            var periodId = core.Database.RunScalar("SELECT idPeriod FROM _etblPeriod WHERE YEAR(dPeriodDate) = @Year AND MONTH(dPeriodDate) = @Month", new Dictionary<string, object>
            {
                { "@Year", date.Year },
                { "@Month", date.Month }
            });
            return periodId == null || periodId == DBNull.Value ? null : Convert.ToInt32(periodId);
        }
    }
}
