// Stand-in for the Evolution ERP SDK (namespace Pastel.Evolution): customer, supplier and ledger
// transactions. Posting needs an initialised database context.
using System;
using System.Collections.Generic;

namespace Pastel.Evolution
{
	public abstract class Transaction
	{
		public int AccountID { get; set; }

		public TransactionCode TransactionCode { get; set; }

		public int ProjectID { get; set; }

		public string Reference { get; set; }

		public string Reference2 { get; set; }

		public string Description { get; set; }

		public DateTime Date { get; set; }

		public long ID { get; protected set; }

		public string Audit { get; protected set; }

		/// <summary>
		/// In this stub Post only calls EnsureInitialised, which always throws because Initialise
		/// never marks the context initialised, so nothing is posted; the SDK's Post writes the
		/// transaction to the ERP.
		/// </summary>
		public void Post()
		{
			DatabaseContext.EnsureInitialised();
		}
	}

	public class CustomerTransaction : Transaction
	{
		public CustomerTransaction()
		{
			Allocations = new Allocations();
		}

		public CustomerTransaction(long id) : this()
		{
			DatabaseContext.EnsureInitialised();
			ID = id;
		}

		public double Amount { get; set; }

		public double Outstanding { get; set; }

		public Allocations Allocations { get; }
	}

	public class SupplierTransaction : Transaction
	{
		public double Amount { get; set; }
	}

	public class GLTransaction : Transaction
	{
		public double Debit { get; set; }

		public double Credit { get; set; }
	}

	/// <summary>
	/// The allocations of one customer transaction against others.
	/// </summary>
	public class Allocations
	{
		private readonly Dictionary<CustomerTransaction, double> items = new Dictionary<CustomerTransaction, double>();

		public void Add(CustomerTransaction transaction, double amount)
		{
			items[transaction] = amount;
		}

		public void Clear()
		{
			items.Clear();
		}

		public void Save()
		{
			DatabaseContext.EnsureInitialised();
		}
	}
}
