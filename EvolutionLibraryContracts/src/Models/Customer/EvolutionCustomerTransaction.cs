/*
 * Holds one customer transaction row and derives its kind from the ID code text. This class does
 * not derive from BaseEvolutionModel, so it declares no table name or primary keys.
 */
using EvolutionLibrary.Contracts.Enums.Customer;
using System;

namespace EvolutionLibrary.Contracts.Models.Customer
{
	public sealed class EvolutionCustomerTransaction
	{
		public long AutoIdx { get; set; }

		public int ClientId { get; set; }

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

		public decimal Outstanding { get; set; }

		public int InvNumKey { get; set; }

		public CustomerTransactionType Type
		{
			get
			{
				// The match is exact and case-sensitive. For example, "Crn" gives CreditNote,
				// while "crn", any other text or a null ID falls to Unknown, because the
				// null-conditional operator yields null.
				switch (ID?.ToString())
				{
					case "OInv": return CustomerTransactionType.SalesInvoice;
					case "ARTx": return CustomerTransactionType.JournalEntry;
					case "Crn": return CustomerTransactionType.CreditNote;
					case "CBAR": return CustomerTransactionType.CashbookBatch;
					default: return CustomerTransactionType.Unknown;
				}
			}
		}
	}
}
