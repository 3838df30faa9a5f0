/*
 * Holds an area with a Code marked Unique and a Name. The parameterless constructor uses the
 * fetched default core.
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;

namespace BudgetModule.BLL.Models.IDP
{
    [Audit]
    public class Area: DataAwareObject
    {
        public Area() : base(ModelCoreProviderHelper.CoreFetcher()) { }

        public Area(LordenixCore core) : base(core) { }

        [Unique]
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
