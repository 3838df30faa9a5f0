/*
 * Maps a SCOA version label such as "6.2" to its internal enum number. Any other text, including
 * null, gives 0.
 */
using BudgetModule.BLL.Models;

namespace BudgetModule.BLL.Helpers
{
	public static class ScoaHelper
	{
		public static int GetInternalVersionFromScoaString(string scoaVersion)
		{
			switch (scoaVersion)
			{
				case "6.1":
					return (int)Enums.Enums.ScoaVersionInternal.SCOA_V6_1;
				case "6.2":
					return (int)Enums.Enums.ScoaVersionInternal.SCOA_V6_2;
				case "6.3":
					return (int)Enums.Enums.ScoaVersionInternal.SCOA_V6_3;
				default:
					return 0;
			}
		}
		
	}
}
