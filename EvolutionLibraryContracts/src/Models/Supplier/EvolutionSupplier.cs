/*
 * Model of one vendor row keyed by DCLink. It derives from BaseEvolutionModel for its table and
 * key metadata but, unlike the contact person and stock item models, it does not implement the
 * user-defined field interface.
 */
using System;
using System.Collections.Generic;
using EvolutionLibrary.Contracts.Models.BaseClasses;

namespace EvolutionLibrary.Contracts.Models.Supplier
{
    [Serializable()]
    public sealed class EvolutionSupplier : BaseEvolutionModel
    {
        /// <summary>
        /// Rebuilt on each read from the current DCLink value, so a later change to DCLink is
        /// reflected.
        /// </summary>
        public override Dictionary<string, object> PrimaryKeys => new Dictionary<string, object> { { "DClink", DCLink } };
        public long DCLink { get; set; }
        public string Account { get; set; }
        public string Name { get; set; }
        public int IClassID { get; set; }
        public bool BForCurAcc { get; set; }
        public int ICurrencyID { get; set; }
        public bool CT { get; set; }
        public int AccountTerms { get; set; }
        public int IAgeingTermID { get; set; }
        public string Telephone { get; set; }
        public string Physical1 { get; set; }
        public string Physical2 { get; set; }
        public string Physical3 { get; set; }
        public string Physical4 { get; set; }
        public string EMail { get; set; }
        public string Tax_Number { get; set; }
        public override string TableName => "vendor";
    }
}
