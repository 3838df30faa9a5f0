// Stand-in for the Evolution ERP SDK (namespace Pastel.Evolution): an ERP user (agent).
namespace Pastel.Evolution
{
	public class Agent
	{
		public string Name { get; set; }

		public static Agent GetByName(string name)
		{
			DatabaseContext.EnsureInitialised();
			return new Agent { Name = name };
		}
	}
}
