// Stand-in for the Evolution ERP SDK (namespace Pastel.Evolution): a transaction code of the ERP.
namespace Pastel.Evolution
{
	public class TransactionCode
	{
		public TransactionCode(int id)
		{
			DatabaseContext.EnsureInitialised();
			ID = id;
		}

		public int ID { get; }

		public bool IsDebitTrans { get; set; }

		public int Account2ID { get; set; }

		public TransactionCode AsTransactionCode => this;
	}
}
