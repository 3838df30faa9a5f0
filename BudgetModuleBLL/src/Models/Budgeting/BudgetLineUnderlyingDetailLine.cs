/*
 * Holds one detail line under a budget line: two quantities with their units, a rate, and an
 * optional rate tariff band whose code is looked up when read.
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;

namespace BudgetModule.BLL.Models.Budgeting
{
    [Audit]
    public class BudgetLineUnderlyingDetailLine : DataAwareObject
    {
        public BudgetLineUnderlyingDetailLine() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public BudgetLineUnderlyingDetailLine(LordenixCore core) : base(core) { }

        public long BudgetLineId { get; set; }
        public string Description { get; set; }
        public decimal Quantity1 { get; set; }
        public string UOM1 { get; set; }
        public decimal Quantity2 { get; set; }
        public string UOM2 { get; set; }
        public decimal Rate { get; set; }

        /// <summary>
        /// Computed on each read and not settable: Quantity1 × Quantity2 × Rate. For example, 2 × 3
        /// × 10 gives 60, and a zero in any factor gives zero.
        /// </summary>
        public decimal Total
        {
            get
            {
                return Quantity1 * Quantity2 * Rate;
            }
        }

        public int RateTariffBandId { get; set; }
        /// <summary>
        /// Each read runs a query through a freshly fetched core, and the scalar read returns
        /// cRateTariff because it is the first column. A band id of zero or less returns an empty
        /// string without querying.
        /// </summary>
        [IgnoreProperty]
        public string RateTariffBandCode
        {
            get
            {
                if (RateTariffBandId > 0)
                {
                    return ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<string>(
                    $@"SELECT cRateTariff,*
FROM _mtblRateTariffBands RTB
	LEFT JOIN _mtblRateTariffs RT ON RTB.iRateTariffID = RT.idRateTariffs
WHERE RTB.idRateTariffBands = {RateTariffBandId}"
                    );
                }
                else
                {
                    return "";
                }
            }
        }

        public void ResetId()
        {
            internalID = 0;
        }
    }
}
