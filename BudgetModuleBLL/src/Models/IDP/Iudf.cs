/*
 * Holds an Iudf record with a Code marked Unique and a Name, built on a given core or on the
 * fetched default one.
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;

namespace BudgetModule.BLL.Models.IDP
{
    [Audit]
    public class Iudf : DataAwareObject
    {
        public Iudf() : base(ModelCoreProviderHelper.CoreFetcher()) { }

        public Iudf(LordenixCore core) : base(core) { }

        [Unique]
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
