// Stand-in for the Evolution ERP SDK (namespace Pastel.Evolution): a stock item of the ERP.
namespace Pastel.Evolution
{
	public class InventoryItem
	{
		public InventoryItem()
		{
		}

		public InventoryItem(int id)
		{
			DatabaseContext.EnsureInitialised();
			ID = id;
		}

		public int ID { get; private set; }

		public string Code { get; set; }

		public string Description { get; set; }

		public string Description_2 { get; set; }

		public string Description_3 { get; set; }

		public void Save()
		{
			DatabaseContext.EnsureInitialised();
		}

		public void Delete()
		{
			DatabaseContext.EnsureInitialised();
		}
	}
}
