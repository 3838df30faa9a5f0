using BudgetModule.BLL.Models;

namespace BudgetModule.BLL.Helpers
{
	public static class ScoaHelper
	{
		/// <summary>
		/// Maps a SCOA version label to its InternalVersion number. An unknown label gives 0, which
		/// matches no version.
		/// </summary>
		public static int GetInternalVersionFromScoaString(string scoaVersion)
		{
			switch (scoaVersion)
			{
				case "6.1":
					return 1;
				case "6.2":
					return 2;
				case "6.3":
					return 3;
				default:
					return 0;
			}
		}
		
	}
}
