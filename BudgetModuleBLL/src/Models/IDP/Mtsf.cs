/*
 * Holds an Mtsf record with a Code marked Unique and a Name, built on a given core or on the
 * fetched default one.
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;

namespace BudgetModule.BLL.Models.IDP
{
    [Audit]

    public class Mtsf : DataAwareObject
    {
        public Mtsf() : base(ModelCoreProviderHelper.CoreFetcher()) { }

        public Mtsf(LordenixCore core) : base(core) { }

        [Unique]
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
