/*
 * Links one Risk to one KPI by storing both ids, so a risk can be tied to several KPIs through
 * several rows.
 */
#region

using Lordenix;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Enums = BudgetModule.BLL.Enums.Enums;

#endregion

namespace BudgetModule.BLL.Models.PMS
{
    public class RiskKpiLink : DataAwareObject
    {
        public RiskKpiLink() : base(ModelCoreProviderHelper.CoreFetcher.Invoke()) { }
        public RiskKpiLink(LordenixCore core) : base(core) { }

        public long RiskId { get; set; }

        public long KpiId { get; set; }
    }
}
