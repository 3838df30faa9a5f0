/*
 * Plain record of one supplier transaction line whose read-only Type property classifies it from
 * the ID code string; it is not a BaseEvolutionModel, so it carries no table metadata.
 */
using System;
using EvolutionLibrary.Contracts.Enums.Supplier;

namespace EvolutionLibrary.Contracts.Models.Supplier
{
    [Serializable()]
    public sealed class EvolutionSupplierTransaction
    {
        public long AutoIdx { get; set; }
        public int VendorId { get; set; }
        public int ContraAccountId { get; set; }
        public decimal Amount { get; set; }
        public bool CreditIsNegative { get; set; }
        public int TrCodeId { get; set; }
        public int Project { get; set; }
        public string Reference { get; set; }
        public string CReference2 { get; set; }
        public string Description { get; set; }
        public DateTime TXDate { get; set; }
        public string CAuditNumber { get; set; }
        public string Order_No { get; set; }
        public string ID { get; set; }
        public int InvNumKey { get; set; }

        /// <summary>
        /// Computed on every read and never stored, so it always follows the current ID.
        /// </summary>
        public SupplierTransactionType Type
        {
            get
            {
                // Matching is exact and case-sensitive: 'Rts' gives CreditNote, while 'RTS', any
                // unlisted code or a null ID all fall through to Unknown.
                switch (ID?.ToString())
                {
                    case "OGrv": return SupplierTransactionType.OrderEntry;
                    case "APTx": return SupplierTransactionType.JournalEntry;
                    case "Rts": return SupplierTransactionType.CreditNote;
                    case "CBAP": return SupplierTransactionType.CashbookBatch;
                    default: return SupplierTransactionType.Unknown;
                }
            }
        }
    }
}
