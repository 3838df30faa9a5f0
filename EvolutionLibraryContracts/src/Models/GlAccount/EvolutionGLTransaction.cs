/*
 * Sealed holder for a general ledger transaction. It stores one Amount between separate debit and
 * credit account ids, with no sign flag like the customer transaction's CreditIsNegative.
 */
using EvolutionLibrary.Contracts.Enums.Customer;
using System;

namespace EvolutionLibrary.Contracts.Models.GlAccount
{
    public sealed class EvolutionGLTransaction
    {
        public long AutoIdx { get; set; }

        public int DebitAccountId { get; set; }

        public int CreditAccountId { get; set; }

        public decimal Amount { get; set; }

        public int TrCodeId { get; set; }

        public int Project { get; set; }

        public string Reference { get; set; }

        public string CReference2 { get; set; }

        public string Description { get; set; }

        public DateTime TxDate { get; set; }

        public string CAuditNumber { get; set; }
    }
}
