/*
 * Holds an Idp record with a code, name, municipality id, comments and external reference. Its
 * period is kept both as from/to year ids and as from/to dates, and this class does not tie the
 * two forms together.
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using System;

namespace BudgetModule.BLL.Models.IDP
{
    [Audit]
    public class Idp : DataAwareObject
    {
        public Idp() : base(ModelCoreProviderHelper.CoreFetcher()) { }

        public Idp(LordenixCore core) : base(core) { }

        [Unique]
        public string Code { get; set; }
        public string Name { get; set; }
        public int MunicipalityId { get; set; }
        public string Comments { get; set; }
        public string ExternalReference { get; set; }
        public int PeriodYearFromId { get; set; }
        public int PeriodYearToId { get; set; }
        public DateTime PeriodFrom { get; set; }
        public DateTime PeriodTo { get; set; }
    }
}
