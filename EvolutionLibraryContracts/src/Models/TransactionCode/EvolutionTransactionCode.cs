/*
 * Plain record of one transaction code, with its module held as a TransactionCodeType enum and its
 * account links stored as long ids.
 */
using System;
using EvolutionLibrary.Contracts.Enums.TransactionCode;

namespace EvolutionLibrary.Contracts.Models.TransactionCode
{
    [Serializable()]
    public class EvolutionTransactionCode
    {
        public long IdTrCodes { get; set; }
        public TransactionCodeType IModule { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public bool DebitTrans { get; set; }
        public long Account1Link { get; set; }
        public long Account2Link { get; set; }
        public long TaxAccountLink { get; set; }
    }
}
