/*
 * Holds a mitigation description and its date for the risk with RiskId.
 */
using System;

namespace BudgetModule.BLL.Structs.PMS
{
    public struct RiskMitigation
    {
        public string Mitigation { get; set; }
        public long RiskId { get; set; }
        public DateTime MitigationDate { get; set; }
    }
}
