using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BudgetModule.BLL.Models.Budgeting
{
    /// <summary>
    /// The budget of one SDBIP; its budget years point to it through BudgetHeaderId.
    /// </summary>
    [Audit]
    public class BudgetHeader : DataAwareObject
    {
        [JsonIgnore]
        private Sdbip sdbip;

        public BudgetHeader() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public BudgetHeader(LordenixCore core) : base(core) { }

        public long SdbipId { get; set; }

        public decimal TotalBudget { get; set; }

        public int Version { get; set; }

        public int InternalVersion { get; set; }

        [IgnoreProperty]
        [JsonIgnore]
        public Sdbip Sdbip
        {
            get
            {
                // Reloads only when SdbipId no longer matches the cached SDBIP.
                if (SdbipId <= 0 || (sdbip != null && sdbip.ID == SdbipId))
                {
                    return sdbip;
                }
                sdbip = new Sdbip(LinkedLordenixCore);
                sdbip.Load(SdbipId);
                return sdbip;
            }
            set
            {
                SdbipId = value?.ID ?? 0;
                sdbip = value;
            }
        }

        [IgnoreProperty]
        public DataAwareCollection<BudgetYear> BudgetYears { get; set; }

        /// <summary>
        /// Replaces BudgetYears with the years stored for this header.
        /// </summary>
        public void LoadBudgetYears()
        {
            BudgetYears = new BudgetYear(core).GetList<BudgetYear>(new Dictionary<string, object>
            {
                { nameof(BudgetYear.BudgetHeaderId), ID }
            });
        }
    }
}
