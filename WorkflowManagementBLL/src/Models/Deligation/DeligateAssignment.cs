/*
 * Record for one delegator's assigned delegatee and amount. Its parameterless constructor takes
 * its core from ModelCoreProviderHelper.CoreFetcher().
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;

namespace WorkflowManagement.BLL.Models.Deligation
{
    public class DeligateAssignment : DataAwareObject
    {
        public DeligateAssignment() : this(ModelCoreProviderHelper.CoreFetcher()) { }
        public DeligateAssignment(LordenixCore core) : base(core) { }

        public long DeligatorID { set; get; }
        public long DeligateeID { set; get; }
        public decimal MaxDeligatedAmount { set; get; }
    }
}
