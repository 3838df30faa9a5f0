/*
 * Holds a B2B record with a Code marked Unique and a Name, built on a given core or on the fetched
 * default one.
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;

namespace BudgetModule.BLL.Models.IDP
{
    [Audit]
    public class B2B : DataAwareObject
    {
        public B2B() : base(ModelCoreProviderHelper.CoreFetcher()) { }

        public B2B(LordenixCore core) : base(core) { }

        [Unique]
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
